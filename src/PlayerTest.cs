using UnityEngine;

public class PlayerTest : MonoBehaviour {

	[SerializeField] private Animator _animator;
	[SerializeField] private Rigidbody2D _rigidBody;
	[SerializeField]
	private float _jumpForce;

	void Start () {
		
	}
	
	void Update () {
		// GetKeyDown is true only in the frame Space goes down, so each press schedules one jump 0.2
		// s later.
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
		{
			Utilities.RunLater(
				() => { Jump(); }
			, 0.2f, this);

			_animator.SetTrigger("JumpTrigger");
		}

	}

	private void Jump()
	{
		_rigidBody.velocity = new Vector2(_rigidBody.velocity.x, _jumpForce);

	}
}
