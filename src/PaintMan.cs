using UnityEngine;

/// <summary>
/// Rolls with the ball control; the paint button shoots paint of the current colour onto the top
/// of the column three cells ahead.
/// </summary>
public class PaintMan : Character
{
	public int shotDistance = 3;

	void Start()
	{
		Initialize();
	}

	public override void ButtonPressed(bool pressed)
	{
		Vector3 target = transform.position + directionVector(CharacterDirection.forward) * shotDistance;
		if (!pressed || !inPlayArea(target))
		{
			return;
		}
		target = World.Instance.blockCoordinatesForWorldPosition(target) + new Vector3(.5f, 0, .5f);
		target.y = World.Instance.blockHeightForPosition(target);
		Vector3 source = transform.position + Vector3.up * 2;
		GameObject shot = (GameObject)Instantiate(Resources.Load("BuildingObjects/PaintShot", typeof(GameObject)));
		shot.transform.position = source;
		int color = World.Instance.currentColor;
		shot.GetComponent<PaintManShot>().StartShot(source, target, World.Instance.colorForBlockType(color), color);
	}

	void Update()
	{
		if (isActive)
		{
			MoveByBall(true);
		}
	}
}
