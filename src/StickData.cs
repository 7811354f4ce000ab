/*
 * ScriptableObject list of stick settings. Each entry pairs a score threshold with a move speed
 * and spawn rate, which the Inspector limits to 1–20 and 0.1–20.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class StickPropertyData : ScriptableObject
{
    public List<StickProperty> StickData;
}

[System.Serializable]
public class StickProperty
{
    [Header("When score reaches..")]
    public int ScoreReached;

    [Header("Adjust the stick properties")]
    [Range(1, 20)]
    public float MoveSpeed;

    [Range(.1f, 20)]
	public float SpawnRate;
}
