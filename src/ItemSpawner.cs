/*
 * Spawns a random item prefab at this object's origin, sets its move speed, and schedules the next
 * spawn after a random delay between MinSpawnTime and MaxSpawnTime. Each SpawnItem queues its
 * successor through Utilities.RunLater with this component as owner, so spawns form a chain.
 * OnEnable and StartSpawning each start a chain. OnDisable and StopSpawning call StopAllCoroutines
 * on this component. StartSpawning and StopSpawning also set the shared _areItemsMoving flag.
 */
using System.Collections.Generic;
using RoboRyanTron.Unite2017.Variables;
using UnityEngine;

public class ItemSpawner : MonoBehaviour {

    [SerializeField] private BoolVariable _areItemsMoving;

    public List<ItemSpawnMover> ItemPrefabList;

    [SerializeField] private bool _isSpawning = true;


    [Range(1f,10f)]
    public int ItemMoveSpeed = 1;

    [Range(1f,30f)]
    public float MinSpawnTime = 5f;
    [Range(1f, 30f)]
    public float MaxSpawnTime = 10f;

    private void OnEnable()
    {
        Utilities.RunLater(
            () =>
            {
                SpawnItem();
            }
            ,Random.Range(MinSpawnTime, MaxSpawnTime), this);
    }
    private void OnDisable()
    {
         StopAllCoroutines();
	}

    private void SpawnItem()
    {
        // The int overload of Random.Range excludes its maximum, so with three prefabs the index
        // is 0, 1 or 2.
        int randomItem = Random.Range(0, ItemPrefabList.Count);
        var item = Instantiate(ItemPrefabList[randomItem].gameObject, transform);
        item.transform.localPosition = Vector3.zero;
        // The float from Random.Range is never used here; the int ItemMoveSpeed is copied onto
        // each new item.
        item.GetComponent<ItemSpawnMover>().MoveSpeed = ItemMoveSpeed;

        Utilities.RunLater(
            () =>
            {
                SpawnItem();
            }
            , Random.Range(MinSpawnTime, MaxSpawnTime), this);
    }

    public void StartSpawning()
    {
        _areItemsMoving.SetValue(true);
        _isSpawning = true;


        //REMEMBER THE RUN IS A DELAY TO THE SPAWNITEM BC WE ARE NOW IN A START STATE NOW
        Utilities.RunLater(
            () =>
            {
                SpawnItem();
            }
    , Random.Range(MinSpawnTime, MaxSpawnTime), this);

    }

    public void StopSpawning()
    {
        _areItemsMoving.SetValue(false);
        _isSpawning = false;

		StopAllCoroutines();
	}

}
