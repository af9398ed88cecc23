using UnityEngine;
using System.Collections.Generic;

public enum CharacterDirection
{
	forward,
	back,
	left,
	right
}

/// <summary>
/// Base of every selectable character: the state the HUD controls write, and the calls they make.
/// </summary>
public class Character : MonoBehaviour
{
	/// <summary>
	/// Shared by all characters; TouchController fills it once, each character leaves it when destroyed.
	/// </summary>
	public static List<Character> allCharacters = new List<Character>();

	public int toolSet;
	public GameObject characterModel;
	public Bounds bounds = new Bounds(Vector3.up * 1.5f, new Vector3(1, 3, 1));
	public Animator animator;
	public CharacterController characterController;
	public bool isActive;
	public bool isIdling;
	public Vector2 ballRotationSpeed;
	public int wheelDirection;
	public float wheelAngle;
	public int blockColor;
	public float height;
	public float maxHeight = 4;
	public bool draggingScrollWheel;

	private int lastWheelDirection;

	public void Initialize()
	{
		characterController = GetComponent<CharacterController>();
		animator = GetComponent<Animator>();
		if (animator == null && characterModel != null)
		{
			animator = characterModel.GetComponent<Animator>();
		}
	}

	void OnDestroy()
	{
		allCharacters.Remove(this);
	}

	/// <summary>
	/// The facing snapped to the grid axes; the model's rotation counts, as BlockCharacter2 turns only its model.
	/// </summary>
	public Vector3 directionVector(CharacterDirection direction)
	{
		Vector3 f = (characterModel != null ? characterModel.transform : transform).rotation * Vector3.forward;
		f = Mathf.Abs(f.x) > Mathf.Abs(f.z) ? new Vector3(Mathf.Sign(f.x), 0, 0) : new Vector3(0, 0, Mathf.Sign(f.z));
		if (direction == CharacterDirection.back)
		{
			return -f;
		}
		if (direction == CharacterDirection.right)
		{
			return new Vector3(f.z, 0, -f.x);
		}
		if (direction == CharacterDirection.left)
		{
			return new Vector3(-f.z, 0, f.x);
		}
		return f;
	}

	public int currentAnimationIndex()
	{
		return animator.GetCurrentAnimatorStateInfo(0).nameHash;
	}

	public virtual GameObject followObject()
	{
		return gameObject;
	}

	public virtual void willBecomeActive()
	{
		isActive = true;
	}

	public virtual void willDeactivateCharacter()
	{
		isActive = false;
	}

	public virtual void didDeactivateCharacter()
	{
	}

	public virtual void ToggleSwitch(bool active)
	{
	}

	public virtual bool SwitchValue()
	{
		return false;
	}

	public virtual void ButtonPressed(bool pressed)
	{
	}

	public virtual void SecondButtonPressed(bool pressed)
	{
	}

	/// <summary>
	/// The HUD's form: a press made while the control is disabled is ignored.
	/// </summary>
	public virtual void SecondButtonPressed(bool pressed, bool disabled)
	{
		if (!disabled)
		{
			SecondButtonPressed(pressed);
		}
	}

	public virtual void Turn(bool right)
	{
	}

	protected static bool inPlayArea(Vector3 position)
	{
		return position.x >= -29 && position.x <= 30 && position.z >= -29 && position.z <= 30;
	}

	/// <summary>
	/// Turns the root 90 degrees, snapped to the grid axes.
	/// </summary>
	protected void TurnRoot(bool right)
	{
		float angle = Mathf.Round(transform.rotation.eulerAngles.y / 90) * 90 + (right ? 90 : -90);
		transform.rotation = Quaternion.Euler(0, angle, 0);
	}

	/// <summary>
	/// One Turn each time the lever leaves its rest: direction 1 is left, 2 right.
	/// </summary>
	protected void TurnByLever()
	{
		if (wheelDirection != 0 && lastWheelDirection == 0)
		{
			Turn(wheelDirection == 2);
		}
		lastWheelDirection = wheelDirection;
	}

	/// <summary>
	/// Rolls on the ground as BallCharacter does: the ball control's speed turned by the camera's yaw,
	/// at most 10 units a second, inside the play area; optionally facing the way it moves.
	/// </summary>
	protected void MoveByBall(bool faceMovement)
	{
		if (isIdling)
		{
			ballRotationSpeed = Vector2.Lerp(ballRotationSpeed, Vector2.zero, Time.deltaTime * 4);
		}
		Quaternion yaw = Quaternion.Euler(0, Camera.main.transform.rotation.eulerAngles.y, 0);
		Vector3 move = yaw * new Vector3(ballRotationSpeed.x, 0, ballRotationSpeed.y) * .9f * Time.smoothDeltaTime;
		move = Vector3.ClampMagnitude(move, 10 * Time.deltaTime);
		if (!inPlayArea(transform.position + move))
		{
			move = Vector3.zero;
		}
		if (faceMovement && move.magnitude > .001f)
		{
			transform.rotation = Quaternion.Euler(0, Mathf.Atan2(move.x, move.z) * 180 / Mathf.PI, 0);
		}
		move.y = -transform.position.y;
		characterController.Move(move);
	}
}
