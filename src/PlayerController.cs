/*
 * Controls the player ball. It jumps only while the game is started and the ball touches a
 * Platform. A Stick Head trigger ends the round, and after death the ball is pushed left each
 * frame. DoSlowMotion drops Time.timeScale, and each Update ramps it back toward 1 unless
 * StopTimeFlag is set. Scriptable variables carry death, the equipped character, ad and continue
 * state. UnityEvents report jumps, hits and stick collisions.
 */
using DG.Tweening;
using RoboRyanTron.Unite2017.Variables;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class PlayerController : MonoBehaviour
{
	[SerializeField, FormerlySerializedAs("_so")] private ScriptableReferences so;
	[SerializeField] private AnimatorReferences _anim;

	[SerializeField] private bool _isImmortal;

	[SerializeField] private Faces characterFaces;

	public float JumpForce;
    [SerializeField, FormerlySerializedAs("_rigidBody")] private Rigidbody2D rigidBody;

	private GoldManager _goldManager;
	private bool isCameraFollow;

	[Header("Read Only")]
	[SerializeField]
	private bool _allowJump;

	public AudioClip JumpAudioClip;
	[SerializeField] private bool _isGameStarted;
	private bool _isBallHit;

	public bool IsGameStarted
	{
		get
		{
			return _isGameStarted;
		}
		set
		{
			_isGameStarted = value;
		}
	}

	public UnityEvent OnBallHit;
	public UnityEvent OnBallStickCollision;

	public UnityEvent OnPlayerJump;
	public UnityEvent OnPlayerHit;

	[System.Serializable]
	private class ScriptableReferences
	{
		public BoolVariable IsPlayerDead;
		public CharacterSave PlayerOwnedCharacters;
		public StringVariable EquippedCharacter;

		public BoolVariable IsContinueAdsPlaying;
		public IntVariable Continues;
	}

	[System.Serializable]
	private class AnimatorReferences
	{
		public SpriteRenderer Body;
		public Animator Animator;
		public string TriggerJump;
		public string TriggerDrop;
		public string TriggerCharacter;
	}

	[System.Serializable]
	private class Faces
	{
		public List<Sprite> List;
	}

	private void Awake()
	{
		// Clears the shared death flag each time a player is created, so a new round never starts
		// dead.
		so.IsPlayerDead.SetValue(false);
		// Maps the equipped character's string id to an index and passes it to the animator.
		var characterIdNum = so.PlayerOwnedCharacters.GetIdNumberByCharId(so.EquippedCharacter.Value);
		UpdateCharacter(characterIdNum);
	}

	private void Start () {
        
    }

	private void UpdateCharacter(int idNumber)
	{
		// The TriggerCharacter name is used as an integer parameter, not as a trigger.
		_anim.Animator.SetInteger(_anim.TriggerCharacter, idNumber);
	}
	private void Update()
	{
		// GetKeyUp fires once per release, so each press of D flips immortality once.
		if (Input.GetKeyUp(KeyCode.D))
		{
			ToggleImmortality();
		}

		if (IsGameStarted)
		{
			if (_allowJump)
			{
				if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
				{
					Jump();
				}
			}
		}
		else {
			// While the game is stopped and the player is dead, PushBallLeft runs every frame.
			if (so.IsPlayerDead.Value)
			{
				PushBallLeft();
			}
		}
        

		if (!StopTimeFlag)
		{
			// Ramps time back up in real time. With slowdownLength 1, timeScale gains one unit per
			// unscaled second, so it climbs from 0.1 to 1 in about 0.9 s. The clamp then holds it
			// in [0, 1].
			Time.timeScale += (1f / slowdownLength) * Time.unscaledDeltaTime;
			Time.timeScale = Mathf.Clamp(Time.timeScale, 0f, 1f);
			// Scales the physics step with time so physics keeps pace with time. For example,
			// timeScale 0.1 gives a fixedDeltaTime of 0.002.
			Time.fixedDeltaTime = Time.timeScale * .02f;
		}
	}

	public float slowdownFactor = 0.1f;
	public float slowdownLength = 1;

	public void DoSlowMotion()
	{
		Time.timeScale = slowdownFactor;
		Time.fixedDeltaTime = Time.timeScale * .02f;
	}

	public void Jump()
	{
		Utilities.RunLater(
			() => { JumpDelay(); }
		, 0f, this);

		// OnPlayerJump fires within this call, while the velocity change is passed to RunLater
		// with zero delay.
		OnPlayerJump.Invoke();
	}

	private void JumpDelay()
	{
		// Keeps horizontal velocity and replaces vertical velocity with JumpForce.
		rigidBody.velocity = new Vector2(rigidBody.velocity.x, JumpForce);
		AudioSource.PlayClipAtPoint(JumpAudioClip, Camera.main.transform.position);
		_anim.Animator.SetTrigger(_anim.TriggerJump);

	}
	private void ToggleImmortality()
	{
		if (_isImmortal)
		{
			_isImmortal = false;
		}
		else
		{
			_isImmortal = true;
			Debug.LogWarning("IMMORTALITY IS ACTIVATED!");
		}
	}

	public void KickTheBall()
	{
        // Sets a fixed up-and-right velocity of (10, 18), whatever the current motion.
        rigidBody.velocity = new Vector2(10, 18);
		AudioSource.PlayClipAtPoint(JumpAudioClip, Camera.main.transform.position);
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "Platform")
		{
			// Jumping is allowed from Platform contact until OnCollisionExit2D clears the flag
			// when leaving a Platform.
			_allowJump = true;
			_anim.Animator.SetTrigger(_anim.TriggerDrop);
		}
		else if (collision.gameObject.tag == "Stick")
		{
			OnBallStickCollision.Invoke();
		}
	}

	private void OnCollisionExit2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "Platform")
		{
			_allowJump = false;
		}

	}

	public bool StopTimeFlag;
	private void StopTime()
	{
		Time.timeScale = 0;
		StopTimeFlag = true;
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.tag == "Stick Head")
		{
			
			// Slow motion starts before the immortality check, so an immortal player still gets
			// it.
			DoSlowMotion();
			

			if (_isImmortal)
			{
				return;
			}
			ChildTheStickToBall(collision);
			// Clears every constraint, including any FreezePositionY set by a Freeze trigger, so
			// the ball can fall.
			rigidBody.constraints = RigidbodyConstraints2D.None;
			IsGameStarted = false;
			OnBallHit.Invoke();
		}

		// Both sides are lower-cased, so the tag match ignores case.
		if (collision.tag.ToLower() == "Freeze".ToLower())
		{
			if (IsGameStarted)
			{
				// Locks height and rotation only while the game runs.
				rigidBody.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
			}
			
		}

		if (collision.tag.ToLower() == "FryingPot".ToLower())
		{
			if (so.IsPlayerDead.Value)
			{
				// After death this replaces all constraints with an X freeze only.
				rigidBody.constraints = RigidbodyConstraints2D.FreezePositionX;
			}
		}

	}

	private void ChildTheStickToBall(Collider2D collision)
	{
		// Searches the collider's object and its ancestors for Sticks; this throws if none is
		// found.
		var stick = collision.GetComponentInParent<Sticks>();

		// Child the sticks to our player so it wont slide after collision
		stick.transform.parent = transform;
		// With physics simulation off, the stick rides along as a child instead of sliding away.
		stick.RigidBody.simulated = false;
	}

	private void PushBallLeft()
	{
		// Sets horizontal speed while keeping vertical speed. With no continues left it is -7.5,
		// with continues left -1.5, and 0 while a continue ad plays.
		if (!so.IsContinueAdsPlaying.Value)
		{
			if (so.Continues.Value <= 0)
			{
				rigidBody.velocity = new Vector2(-7.5f, rigidBody.velocity.y);
			}
			else
			{
				rigidBody.velocity = new Vector2(-1.5f, rigidBody.velocity.y);
			}
		}
		else
		{
			rigidBody.velocity = new Vector2(0f, rigidBody.velocity.y);
		}
	}
}
