using RoboRyanTron.Unite2017.Variables;
using UnityEngine;

/// <summary>
/// Moves a spawned item left at MoveSpeed units a second while items are moving.
/// </summary>
public class ItemSpawnMover : MonoBehaviour
{
    [SerializeField] private BoolVariable _areItemsMoving;

    public float MoveSpeed;

    private void Update()
    {
        if (_areItemsMoving.Value)
        {
            var position = transform.position;
            transform.position = new Vector3(position.x - MoveSpeed * Time.deltaTime, position.y, position.z);
        }
    }
}
