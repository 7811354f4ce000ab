/*
 * Creates a copy of the animation prefab under the GameController singleton's transform, placed at
 * this object's position, and can destroy that copy once its animation stops. Spawn hands each
 * copy to its own coroutine, so copies whose lifetimes overlap are still each destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimSpawner : MonoBehaviour {

	[SerializeField] private Animation _animObjectPrefab;
	[SerializeField] private bool _destroyOnFinished;

	/// <summary>
	/// Only the latest spawn is kept in these fields; each coroutine is handed its own spawn.
	/// </summary>
	private GameObject _spawnedAnimObject;
	private Animation _spawnedAnim;

	public void Spawn()
	{
		_spawnedAnimObject = Instantiate(_animObjectPrefab.gameObject, AutoSingletonManager<GameController>.Instance.transform);
		// Throws if this object has no Sticks component.
		_spawnedAnimObject.transform.position = GetComponent<Sticks>().transform.position;
		_spawnedAnim = _spawnedAnimObject.GetComponent<Animation>();
		if(_destroyOnFinished)
		{
			StartCoroutine(DestroyObjectOnFinished(_spawnedAnimObject, _spawnedAnim));
		}
		
	}

	IEnumerator DestroyObjectOnFinished(GameObject spawnedAnimObject, Animation spawnedAnim)
	{
		// WaitUntil checks isPlaying once per frame, so the destroy comes on the first check after
		// playback ends.
		yield return new WaitUntil(() => !spawnedAnim.isPlaying);
		Debug.LogWarning("Anim Stopped PLaying..");
		DestroyObject(spawnedAnimObject);

	}
}
