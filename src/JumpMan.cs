using UnityEngine;

/// <summary>
/// Walks forward while the walk button is held, jumps on the jump button, turns 90 degrees with the
/// lever, and stands on top of the blocks beneath it; a column higher than its feet stops the walk.
/// </summary>
public class JumpMan : Character
{
	public float walkSpeed = 3f;
	public float jumpSpeed = 7f;
	public float gravity = 20f;

	private bool walking;
	private bool grounded = true;
	private float verticalSpeed;

	void Start()
	{
		Initialize();
	}

	public override void ButtonPressed(bool pressed)
	{
		walking = pressed;
	}

	public override void SecondButtonPressed(bool pressed)
	{
		if (pressed && grounded)
		{
			verticalSpeed = jumpSpeed;
			grounded = false;
		}
	}

	public override void Turn(bool right)
	{
		TurnRoot(right);
	}

	void Update()
	{
		Vector3 position = transform.position;
		if (isActive)
		{
			TurnByLever();
			Vector3 forward = directionVector(CharacterDirection.forward);
			Vector3 next = position + forward * walkSpeed * Time.deltaTime;
			// The front of the body (0.4 ahead) must clear the column it walks into.
			if (walking && inPlayArea(next) && World.Instance.blockHeightForPosition(next + forward * .4f) <= position.y + .01f)
			{
				position = next;
			}
		}
		// A column's layer count is the height of its top surface.
		float ground = World.Instance.blockHeightForPosition(position);
		verticalSpeed -= gravity * Time.deltaTime;
		position.y += verticalSpeed * Time.deltaTime;
		grounded = position.y <= ground;
		if (grounded)
		{
			position.y = ground;
			verticalSpeed = 0;
		}
		transform.position = position;
	}
}
