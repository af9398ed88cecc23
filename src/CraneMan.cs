using UnityEngine;

/// <summary>
/// Rolls with the ball control, turns 90 degrees with the lever, and on the crane button drops a
/// block of the current colour from its hook onto the column below it.
/// </summary>
public class CraneMan : Character
{
	public float hookHeight = 4f;

	void Start()
	{
		Initialize();
	}

	public override void ButtonPressed(bool pressed)
	{
		if (!pressed)
		{
			return;
		}
		GameObject drop = ObjectPool.instance.GetObjectForType("CraneBlock", false);
		drop.transform.position = transform.position + Vector3.up * hookHeight;
		CraneBlock craneBlock = drop.GetComponent<CraneBlock>();
		craneBlock.block = new Block((byte)(World.Instance.currentColor + 1));
		// Lands on top of the column: the y it sits at is the column's layer count.
		craneBlock.height = World.Instance.blockHeightForPosition(transform.position);
		craneBlock.Drop();
	}

	public override void Turn(bool right)
	{
		TurnRoot(right);
	}

	void Update()
	{
		if (isActive)
		{
			TurnByLever();
			MoveByBall(false);
		}
	}
}
