/*
 * Drives stick spawning by difficulty level. Spawn plays a sound, spawns sticks at a random
 * Spawner at the level's MoveSpeed, and reschedules itself after the level's SpawnRate seconds.
 * SpawnDelay clears spawned sticks and restarts the loop after a delay. CheckLevelAdjustment
 * raises the level at score thresholds and restarts the loop after 3 seconds. The shared
 * _difficultyLevel variable indexes StickData.
 */
using System;
using System.Collections.Generic;
using RoboRyanTron.Unite2017.Variables;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
	[SerializeField] private FloatVariable _difficultyLevel;

	public StickPropertyData StickLevelData;
	public List<Spawner> Spawner;

	public AudioClip StickSpawnAudioClip;

	public void SpawnDelay(int delay)
	{
		foreach (Spawner item in Spawner)
		{
			foreach (Transform child in item.transform)
			{
				// Removes every stick already spawned under each spawner before the loop restarts.
				Destroy(child.gameObject);
			}
		}

		StopAllCoroutines();
		Utilities.RunLater(
			() =>
			{
				Spawn();
			}
			, delay, this);
	}

	public void StopSpawning()
	{
		StopAllCoroutines();
	}

	public void SetDifficultyLevel(FloatVariable score)
	{
		CheckLevelAdjustment((int)score.Value);
	}

	public void CheckLevelAdjustment(int currentScore)
	{
		// A zero score never changes the level.
		if (currentScore == 0)
		{
			return;
		}

		for (int i = 0; i < StickLevelData.StickData.Count; i++)
		{
			// Needs an exact match. With thresholds 0, 10 and 25, a score of 10 sets level 1,
			// while a score that skips past 10 changes nothing.
			if (currentScore == StickLevelData.StickData[i].ScoreReached)
			{
				_difficultyLevel.SetValue(i);
				var currentLevel = (int)_difficultyLevel.Value;

				Debug.LogWarning("New Level!: " + currentLevel);
				Debug.LogWarningFormat("New Level: {0}, Current Score: {1}", currentLevel, currentScore);
				StopAllCoroutines();
				Utilities.RunLater(
					() =>
					{
						Spawn();
					}
				, 3f, this);
				return;
			}
		}

	}

	private void Spawn()
	{
		AudioSource.PlayClipAtPoint(StickSpawnAudioClip, Camera.main.transform.position);
		// The level must be a valid StickData index, or the lookups below throw.
		var level = (int)_difficultyLevel.Value;
		int randomSpawner = UnityEngine.Random.Range(0, Spawner.Count);
		float speed = StickLevelData.StickData[level].MoveSpeed;
		float minSpawnRate = StickLevelData.StickData[level].SpawnRate;

		Spawner[randomSpawner].SpawnSticks(speed);
		
		Utilities.RunLater(
			() =>
			{
				Spawn();

			}
		, minSpawnRate, this);
	}

}
