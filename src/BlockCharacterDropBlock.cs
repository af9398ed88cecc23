/*
 * Lowers a block into the grid cell beneath it, then adds it to the world. Setting block recolours
 * the renderer from the block's type, and Drop starts moveBlockDown after a 0.1 s pause.
 */
using UnityEngine;
using System.Collections;

public class BlockCharacterDropBlock : MonoBehaviour {
	public Block _block;

    public Block block
	{
		get
		{
			return _block;
		}
		set
		{
			_block = value;
			MatchTextureToBlockType();
		}
	}

	public GameObject blockRenderer;

    public GameObject blockParent;

    public void Drop()
    {
        StartCoroutine(moveBlockDown());
    }

	private void MatchTextureToBlockType()
	{
        // Block types are colour indices plus one, so type - 1 looks up the colour.
        blockRenderer.renderer.material.color = World.Instance.colorForBlockType(block.type-1);
	}

	private IEnumerator moveBlockDown()
	{
        yield return new WaitForSeconds(.1f);
		Vector3 position = gameObject.transform.position;
		Vector3 targetPosition = World.Instance.blockCoordinatesForWorldPosition(position);
        targetPosition.x += .5f;
        targetPosition.z += .5f;
		targetPosition.y = 0;
		float scale = transform.localScale.x;
        // Yaw is truncated down to a multiple of 90; for example, 179 becomes 90.
        float targetRotationY = (int)(gameObject.transform.rotation.eulerAngles.y / 90) * 90;

		// The loop ends as soon as the block is within 0.02 of the target or its scale reaches
		// 0.99. The world block is then added at the current position, which may still be short of
		// the target.
		while (Vector3.Distance(gameObject.transform.position,targetPosition) > .02f && scale < .99f)
		{
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, targetPosition, Time.smoothDeltaTime * 5f);
            gameObject.transform.rotation = Quaternion.RotateTowards(gameObject.transform.rotation, Quaternion.Euler(0, targetRotationY, 0), 10);
			
			
			scale = Mathf.Lerp(scale,1,Time.smoothDeltaTime * 3f);
			transform.localScale = Vector3.one * scale;
			yield return new WaitForEndOfFrame();
        }

		World.Instance.addBlockAtPosition(transform.position,World.Instance.currentColor+1,0);
		Destroy(gameObject);

	}

}
