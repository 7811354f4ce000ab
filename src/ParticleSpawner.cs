/*
 * Spawns a copy of a particle prefab at this object's position when a 2D trigger or collision hits
 * an object with the configured tag, or when InstantiateObject is called directly; _isTrigger
 * selects which callback responds.
 */
using UnityEngine;

public class ParticleSpawner : MonoBehaviour {
    [SerializeField]
    private GameObject _particleObject;
    [SerializeField]
    private bool _destroyOnFinished;
    [SerializeField]
    private string _colliderTag;
    [SerializeField]
    private bool _isTrigger;

    // Start is called before the first frame update
    void Start() {
        
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (_isTrigger) {
            // Tags are compared case-insensitively, so "Player" matches "player".
            if (collision.tag.ToLower() == _colliderTag.ToLower()) {
                InstantiateObject();
            }
        }
    }

    public void InstantiateObject() {
        GameObject pObject = Instantiate(_particleObject,transform.position, _particleObject.transform.rotation);
        if (_destroyOnFinished) {
            // Removes the clone after its particle system's main duration, which needs a
            // ParticleSystem on the prefab root.
            Destroy(pObject, pObject.GetComponent<ParticleSystem>().main.duration);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision) {

        if (_isTrigger == false) {
            if (collision.gameObject.tag.ToLower() == _colliderTag.ToLower()) {
                InstantiateObject();
            }
        }

    }
}
