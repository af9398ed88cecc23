/*
 * Animates a block from the character's holder into a grid cell, then adds it to the world. Start
 * builds the visible block as a child of blockParent. Drop starts lerpIntoPlace, which plays the
 * creation animation and glides the block to the cell centre. Once the animation ends, it adds a
 * world block of the current colour at height and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class BlockCharacterAnimatedBlock : MonoBehaviour 
{
	[System.NonSerialized]
	public int height;
	public GameObject blockParent;
	void Start () 
	{
        GameObject block = (GameObject)GameObject.Instantiate(Resources.Load("BuildingObjects/DynamicBlock",typeof(GameObject)));
        block.transform.parent = blockParent.transform;
        block.transform.localPosition = Vector3.zero;
        block.transform.localScale = Vector3.one;
	}
	
    public void Drop()
    {

        StartCoroutine(lerpIntoPlace());

    }
    
    IEnumerator lerpIntoPlace()
    {
		yield return new WaitForSeconds(.05f);
        blockParent.animation.Play("BlockManCreateBlock");

		Vector3 position = transform.position;
		position.y = height;
        transform.position = position;

		Vector3 targetPosition = World.Instance.blockCoordinatesForWorldPosition(transform.position);
        // Cell coordinates plus 0.5 on x and z give the cell centre.
        targetPosition.x += .5f;
        targetPosition.z += .5f;
		targetPosition.y = height;
        Vector3 direction = targetPosition - position;

        float dt = 0;
        float time = .15f;

		while (dt < time)
		{
			// Constant-rate steps cover direction over 0.15 s; the assignment after the loop
			// removes any overshoot or shortfall caused by uneven frames.
			transform.position += direction * Time.deltaTime / time;
			dt += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
        transform.position = targetPosition;


        while (blockParent.animation.IsPlaying("BlockManCreateBlock"))
        {
            yield return new WaitForEndOfFrame();
        }

		World.Instance.addBlockAtPosition(transform.position, World.Instance.currentColor + 1, height);
        Destroy(gameObject);
    }

}
