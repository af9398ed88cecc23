using UnityEngine;

/// <summary>
/// Rolls with the ball control, stretches its model up to the height the wheel sets, and on the
/// cube button places a block of the current colour at that height in the cell in front of it.
/// </summary>
public class StretchMan : Character
{
	void Start()
	{
		Initialize();
	}

	public void ForceUpdateHeight(float newHeight)
	{
		height = newHeight;
	}

	public override void ButtonPressed(bool pressed)
	{
		Vector3 position = transform.position + directionVector(CharacterDirection.forward);
		if (!pressed || !inPlayArea(position))
		{
			return;
		}
		GameObject block = (GameObject)Instantiate(Resources.Load("BuildingObjects/BlockManAnimatedBlock", typeof(GameObject)));
		block.transform.position = position;
		// The animated block moves to that cell's centre and becomes a world block at this layer.
		block.GetComponent<BlockCharacterAnimatedBlock>().height = Mathf.Clamp(Mathf.RoundToInt(height), 0, (int)maxHeight);
		block.GetComponent<BlockCharacterAnimatedBlock>().Drop();
	}

	void Update()
	{
		characterModel.transform.localPosition = Vector3.up * height;
		if (isActive)
		{
			MoveByBall(true);
		}
	}
}
