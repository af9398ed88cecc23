/*
 * A grid-walking character driven by the legacy Animation component, with canUpdateState acting as
 * a lock held during walks, smashes and turns. ButtonPressed, and each unlocked Update, call
 * changeState. There, turn input wins first; otherwise a held button walks into an empty cell or
 * smashes the top block, and with no button the character goes idle. Each walk step drops a block
 * from the backpack, and MoveCharacter releases the lock on reaching the target and chooses again
 * at once. ToggleSwitch turns dropping on or off and slides the backpack block to show the
 * setting.
 */
using UnityEngine;
using System.Collections;

public class BlockManLegacy : Character
{
	public GameObject cubeParent;
	public GameObject blockInBackpack;
    public bool walkButtonDown;
	public bool isWalking;
	private Vector3 targetPosition;
	private Vector3 direction;
	private float lastDot; 
	/// <summary>
	/// The lock: false while a walk, smash or turn is in progress, so changeState ignores input.
	/// </summary>
	private bool canUpdateState = true;
	private bool shouldDropBlocks = true;

	void Start () 
	{
        Initialize();
		characterModel.animation.Play("Toggle");
		// Walk plays at double speed and both turns at 1.5 times speed.
		characterModel.animation["Walk"].speed = 2;

		characterModel.animation["TurnLeft"].speed = 1.5f;
		characterModel.animation["TurnRight"].speed = 1.5f;

        bounds.size = new Vector3(.95f, 3, .95f);
        bounds.center = Vector3.up * 1.5f;

		
	}

    public override bool SwitchValue()
    {
        return shouldDropBlocks;
    }

	public override void ToggleSwitch (bool active)
	{
		this.shouldDropBlocks = active;

		// The coroutine is started and stopped by name, so a running slide is replaced rather than
		// stacked; StopCoroutine with a string only affects coroutines started by name.
		StopCoroutine("backPackBlockPosition");
		StartCoroutine("backPackBlockPosition");

		// The Toggle animation plays only from Idle, so it does not interrupt a walk or turn.
		if (characterModel.animation.IsPlaying("Idle"))
		{
			characterModel.animation.Play("Toggle");
		}
	}

	public override void ButtonPressed (bool pressed)
	{
		this.walkButtonDown = pressed;	
		if (pressed)
		{
			changeState();
		}
	}
	
	private bool canGoTo(Vector3 candidateTarget)
	{
		Bounds b = bounds;
		b.center = candidateTarget;
        foreach (Character character in Character.allCharacters)
		{
			if (character == this)
			{
				continue;
			}
			Bounds characterBounds = character.bounds;
			characterBounds.center = character.transform.position;
			if (characterBounds.Intersects(b))
			{
				return false;
			}
		}
		return true;
	}
	
	private int heightForBlock(Vector3 candidateTarget)
	{
		int height = 0;
		// Returns the highest level from 1 to 3 that holds a block, or 0 if none does.
		for (int i = 1; i <= 3; i += 1)
		{
			if (World.Instance.hasBlockAtPosition(candidateTarget, i))
			{
				height = i;
			}
		}
		return height;
	}
	
	private void DropBlock()
	{
		if (!shouldDropBlocks)
		{
			return;
		}
		// A pooled crane block is placed on the ground under the backpack block, typed
		// currentColor + 1, at height 0.
		GameObject drop = ObjectPool.instance.GetObjectForType("CraneBlock",false);
		Block b = new Block();
        b.type = (byte)(World.Instance.currentColor + 1);
        drop.transform.position = new Vector3(blockInBackpack.transform.position.x, 0, blockInBackpack.transform.position.z);
        drop.GetComponent<CraneBlock>().block = b;
        drop.GetComponent<CraneBlock>().height = 0;
		drop.GetComponent<CraneBlock>().Drop();


		// Random.Range with ints excludes the upper bound of 4, so one of blockPlaced0 to
		// blockPlaced3 plays.
		int randomNum = UnityEngine.Random.Range (0, 4);		
		AudioManager.Play("blockPlaced"+randomNum,false);


		// The backpack block jumps to z 0.32, and the restarted slide eases it back to 0, showing
		// a fresh block.
		Vector3 position = blockInBackpack.transform.localPosition;
        position.z = .32f;
		blockInBackpack.transform.localPosition = position;
		StopCoroutine("backPackBlockPosition");
		StartCoroutine("backPackBlockPosition");
	}
	
	private void GoToPosition(Vector3 candidateTarget)
	{
		isWalking = true;
		// The lock stays on until MoveCharacter reaches the target.
		canUpdateState = false;
		targetPosition = candidateTarget; 
		targetPosition.y = 0;
		direction = (targetPosition - transform.position).normalized;
		characterModel.animation.Play("Walk");
		DropBlock();
		
	}
	
	private void SmashBlockAtHeight(int height, Vector3 position)
	{
		canUpdateState = false;
		StartCoroutine(SmashBlockAnimationAtHeight(height, position));
	}
	
	private IEnumerator SmashBlockAnimationAtHeight(int height, Vector3 position)
	{
		// The height picks the clip, for example Stomp2 for a block at level 2; a parallel
		// coroutine removes the block 0.3 s into the clip.
		string animationName = "Stomp" + height;
		characterModel.animation.Play(animationName);
		StartCoroutine(RemoveBlockAtPosition(position,height));
		while (characterModel.animation.IsPlaying(animationName))
		{
			yield return new WaitForEndOfFrame();
		}
		canUpdateState = true;
	}
	
	private IEnumerator RemoveBlockAtPosition(Vector3 position, int height)
	{
		yield return new WaitForSeconds(.3f);
		Block block = World.Instance.removeBlockAtPosition(position, height);
		GameObject shatteredBlock = ObjectPool.instance.GetObjectForType("ShatteredBlock",true);
		// Debris is placed one unit below the block height.
		position.y = height-1;
		shatteredBlock.transform.position = position;	
		
		shatteredBlock.GetComponent<BlockExplosion>().block = block;
		shatteredBlock.GetComponent<BlockExplosion>().Explode();

	}
	
	private void GoToIdle()
	{
		// If Idle, Stop or Toggle is already playing, there is nothing to do.
		if (characterModel.animation.IsPlaying("Idle") || characterModel.animation.IsPlaying("Stop") || characterModel.animation.IsPlaying("Toggle"))
		{
			return;
		} 
		if (characterModel.animation.IsPlaying("Walk"))
		{
			StartCoroutine(StopAndGoToIdle());
		}
		else 
		{
			characterModel.animation.Play("Idle");
		}
	}
	
	private IEnumerator StopAndGoToIdle()
	{
		characterModel.animation.Play("Stop");
		// Waits for Stop to start, then waits for it to finish.
		while (!characterModel.animation.IsPlaying("Stop"))
		{
			yield return new WaitForEndOfFrame();
		}
		while (characterModel.animation.IsPlaying("Stop"))
		{
			yield return new WaitForEndOfFrame();
		}
	}
	
	private void changeState()
	{
		if (!canUpdateState)
		{
			return;
		}
		// Turn input takes priority over walking.
		if (TryTurn())
		{
			return;
		}
		if (walkButtonDown)
		{
			selectState();
		}
		else 
		{
			GoToIdle();
		}
	}

	private void selectState()
	{
		Vector3 candidateTarget = transform.position + directionVector(CharacterDirection.forward);
        candidateTarget.x = Mathf.Round(candidateTarget.x);
        candidateTarget.z = Mathf.Round(candidateTarget.z);

        if (!canGoTo(candidateTarget))
        {
            isWalking = false;
            GoToIdle();
            return;
        }

        // Cells outside -29 to 30 on x or z are refused, the same as occupied ones.
        if (candidateTarget.x > 30 || candidateTarget.z > 30 || candidateTarget.x < -29 || candidateTarget.z < -29)
        {
            isWalking = false;
            GoToIdle();
            return;
        }


		if (walkButtonDown)
		{
			int height = heightForBlock(candidateTarget);
			if (height == 0)
			{
				GoToPosition(candidateTarget);
			}
			else 
			{
				SmashBlockAtHeight(height,candidateTarget);
			}
		}
	}

	void Update ()
	{
		// Movement runs before the active check, so a step in progress still completes after the
		// character is deactivated.
		MoveCharacter();
        if(!isActive)
        {
            return;
        }
		if (canUpdateState)
		{
			changeState();
		}
	}
	
	/// <summary>
	/// anim 1 turns left and 2 turns right. The clip plays on the model; afterwards the root's yaw
	/// is rounded to a multiple of 90 and turned by 90 degrees (for example, from 90 to 0 for a
	/// left turn). The model's local rotation is then reset so the turn is not applied twice.
	/// </summary>
	private IEnumerator doTurn(int anim)
	{
		if (canUpdateState)
		{
			canUpdateState = false;
			
			string animName = "TurnLeft";
			if (anim == 2)
			{
				animName = "TurnRight";
			}

			isWalking = false;
			characterModel.animation.Play(animName);
			AudioManager.Play ("rotate", false);
			while (characterModel.animation.IsPlaying(animName))
			{
				yield return new WaitForEndOfFrame();
			}
			characterModel.animation.Play("Idle");
			float angle = Mathf.Round(transform.rotation.eulerAngles.y / 90);
			angle *= 90;
			if (anim == 1)
			{
				angle -= 90;
			}
			else 
			{
				angle += 90;
			}
			transform.rotation = Quaternion.Euler(0, angle, 0);	
			characterModel.transform.localRotation = Quaternion.Euler(Vector3.zero);
			canUpdateState = true;

			// Rounding the position as well removes drift before the next step.
			resetTransform();
			
			changeState();


		}
	}
	private bool TryTurn()
	{
		if (!canUpdateState)
		{
			return false;
		}
		if (wheelDirection == 1)
		{
			StartCoroutine(doTurn(1));
		}
		else if (wheelDirection == 2)
		{
			StartCoroutine(doTurn(2));
		}
		// Any nonzero wheelDirection is reported as a turn.
		return wheelDirection != 0;
	}
	
	private void MoveCharacter()
	{
		if (!characterModel.animation.IsPlaying("Walk"))
		{
			return;
		}

		// The character moves 4 units per second toward the target.
		Vector3 move = direction * Time.deltaTime * 4f;
        move.y = 0;
        characterController.Move(move);

		Vector3 toTarget = targetPosition - transform.position;
		float dot = Vector3.Dot(toTarget, direction);
		if (dot <= 0) // Passed the target, snap to it, then decide what to do next
		{
			Vector3 finalmove = targetPosition - transform.position;
            characterController.Move(finalmove);
			// Reaching the target releases the lock and picks the next action at once, so a held
			// button walks on without a pause.
			canUpdateState = true;
			changeState();
		}
		else
		{
			// Footsteps play as dot falls past 0.8 and past 0.2.
			if (dot <= .2f && lastDot > .2f)
			{
				AudioManager.Play ("footstep1", false);
			}
			if (dot <= .8f && lastDot > .8f)
			{
				AudioManager.Play ("footstep2", false);
			}
			lastDot = dot;
		}
	}

	private IEnumerator backPackBlockPosition()
	{
		bool done = false;
		while (!done)
		{
			Vector3 localPosition = blockInBackpack.transform.localPosition;
            // The target z is 0 when dropping is on and 0.32 when it is off; the slide ends once
            // within 0.01 of it.
            float lerpPosition = shouldDropBlocks ? 0 : .32f;
			localPosition.z = Mathf.Lerp(localPosition.z, lerpPosition, Time.deltaTime * 5f);
			if (Mathf.Abs(localPosition.z - lerpPosition) <= .01f)
			{
				done = true;
			}
			blockInBackpack.transform.localPosition = localPosition;
			yield return new WaitForEndOfFrame();
		}
	
	}

	private void resetTransform()
	{
        Vector3 position = transform.position;
        // Rounds all three coordinates to whole units.
        position.x = Mathf.Round(position.x);
        position.z = Mathf.Round(position.z);
        position.y = Mathf.Round(position.y);
        transform.position = position; 
	}
}
