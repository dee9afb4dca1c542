using UnityEngine;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// Steers horizontally from device tilt and keeps the vertical velocity set by physics.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class PlayerMovement : MonoBehaviour
{
	Rigidbody2D rigidBody2d;
    public bool isMovable = true;
	public float moveSpeed = 400f;

	/// <summary>
	/// Turning simulation off freezes the body completely, including jumps and collisions.
	/// </summary>
	public void Active (bool isActive)
	{
		rigidBody2d.simulated = isActive;
	}

	void Awake()
	{
		this.rigidBody2d = GetComponent<Rigidbody2D>();
	}

	void Start()
	{
		this.UpdateAsObservable()
			.Where(_ => isMovable)
			.Subscribe(_ => Move());
	}

	void Move()
	{
		var horizontal = UnityEngine.Input.acceleration.x;
		// Tilt x is roughly -1 to 1. moveSpeed was tuned as a step per frame at 60 fps, so full tilt
		// gives moveSpeed / 60 units per second (about 6.7 at 400) at any frame rate.
		this.rigidBody2d.velocity = new Vector2(horizontal * this.moveSpeed / 60f, this.rigidBody2d.velocity.y);
	}
}
