/*
 * Moves a stick left each frame at MoveSpeed while keeping its vertical velocity. The stick is
 * destroyed when it leaves an End Collider trigger.
 */
using UnityEngine;

public class Sticks : MonoBehaviour {

	public Rigidbody2D RigidBody;
	public float MoveSpeed;


	public void DestroyMe()
	{
		// Does nothing while the stick is parented under the player, as ChildTheStickToBall
		// arranges.
		if (GetComponentInParent<PlayerController>() != null)
		{
			return;
		}
		Destroy(gameObject);
	}

	// Use this for initialization
	void Start () {
		RigidBody = GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update () {

		RigidBody.velocity = new Vector2(-MoveSpeed, RigidBody.velocity.y);
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if(collision.gameObject.tag == "Ball")
		{
			// After touching the Ball, the box collider becomes a trigger and stops blocking.
			GetComponent<BoxCollider2D>().isTrigger = true;
		}

		
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.tag == "End Collider")
		{
			Destroy(gameObject);
		}
	}

}
