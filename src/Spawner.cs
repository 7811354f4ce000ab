/*
 * Instantiates the stick prefab as a child at this spawner's origin and sets the new Sticks
 * component's MoveSpeed to the speed SpawnManager passes in.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {


	public StickPropertyData StickLevelData;
	public GameObject StickPrefab;

	[Range(3, 15)]
	public int MoveSpeed = 5;

	public void SpawnSticks(float moveSpeed)
	{
		GameObject sticks = Instantiate(StickPrefab, transform);
		sticks.transform.localPosition = Vector3.zero;
		sticks.GetComponent<Sticks>().MoveSpeed = moveSpeed;

	}
}
