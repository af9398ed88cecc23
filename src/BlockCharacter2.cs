/*
 * Moves a character one grid cell at a time with a Mecanim animator, stomping blocks in its way
 * and optionally dropping blocks behind it. ButtonPressed sets buttonPressed and, if the character
 * is not already walking, calls UpdateTargetPosition to pick the next cell. An empty cell sets
 * shouldWalk, which Update mirrors into the animator's Moving flag; a cell holding blocks starts
 * the StompBlock coroutine. MoveCharacter advances only while the Walk state is current; on
 * reaching the target it checks for turn input, then picks the next cell or stops. Turns run in
 * doTurn, which waits on animator states and snaps the model's yaw to a right angle.
 */
using UnityEngine;
using System.Collections;

public class BlockCharacter2 : Character
{

	private bool buttonPressed;
	private bool shouldWalk = false;
	private bool isStomping = false;
	private Vector3 targetPosition;
	private Vector3 direction;

	/// <summary>
	/// Full-path state hashes, compared with currentAnimationIndex() to tell which animator state
	/// is playing.
	/// </summary>
	private static int idleAnimation = Animator.StringToHash("Base Layer.Idle");
	private static int turnLeftAnimation = Animator.StringToHash("Base Layer.TurnLeft");
	private static int turnRightAnimation = Animator.StringToHash("Base Layer.TurnRight");
	private static int walkAnimation = Animator.StringToHash("Base Layer.Walk");
	private static int stompAnimation1 = Animator.StringToHash("Base Layer.Stomp1");
	private static int stompAnimation2 = Animator.StringToHash("Base Layer.Stomp2");
	private static int stompAnimation3 = Animator.StringToHash("Base Layer.Stomp3");

	public GameObject blockHolder;

	private GameObject currentBlockInBackPack;
	private float lastDot;
	/// <summary>
	/// The switch value: whether a block is dropped at each step.
	/// </summary>
	private bool shouldDropBlocks = true;

	void Start () 
	{
	    Initialize();
        targetPosition = transform.position;
        AddBlockToBackPack();
        bounds.size = new Vector3(.95f, 3, .95f);
        bounds.center = Vector3.up * 1.5f;

	}

    public override bool SwitchValue()
    {
        return shouldDropBlocks;
    }

	public override void ButtonPressed (bool pressed)
	{
		if (pressed)
		{
			Walk();
		}
		else
		{
            StopWalk();
		}
	}

	private void Walk()
	{
		buttonPressed = true;
		// While already walking, setting the flag is enough, since MoveCharacter reads it at each
		// cell.
		if (!shouldWalk)
		{
			UpdateTargetPosition();
		} 
	}


	private void StopWalk()
	{
		buttonPressed = false;
	}

	void Update () 
	{
        if (!isActive) { return; }
		// Keeps the animator's Moving flag equal to shouldWalk, writing it only when the two
		// differ.
		if (shouldWalk && !animator.GetBool("Moving"))
		{
            animator.SetBool("Moving",true);

		}
		else if (!shouldWalk && animator.GetBool("Moving"))
		{
            animator.SetBool("Moving", false);
		}
		MoveCharacter();
		// Turn input is accepted only in a settled Idle state.
		if (currentAnimationIndex() == idleAnimation && !animator.IsInTransition(0))
		{
			TryTurn();
		}
	}

	private void MoveCharacter()
	{
		// No movement happens during transitions, so the character does not slide while the walk
		// blends in or out.
		if (currentAnimationIndex() != walkAnimation || animator.IsInTransition(0))
		{
			return;
		}
		
        // The base step is 1 unit per second; the else-branch below adds 3 more, giving about 4
        // while the target is still ahead.
        Vector3 move = direction * Time.deltaTime * 1f;
        move.y = 0;
        characterController.Move(move);

        Vector3 toTarget = targetPosition - transform.position;
		// dot is the remaining distance along the walk direction; it reaches zero or below once
		// the target is reached or passed.
		float dot = Vector3.Dot(toTarget, direction);
		if (dot <= 0) // Passed the target, snap to it, then decide what to do next
		{
			Vector3 finalmove = targetPosition - transform.position;
            // The snap happens only when the button is released; with the button held, the
            // character carries on into the next cell without correcting its position.
            if (!buttonPressed) characterController.Move(finalmove);
			if (!TryTurn())
			{
				UpdateTargetPosition();
			}
            if (!buttonPressed)
            {
                shouldWalk = false;
            }
		}
		else
		{
			characterController.Move(direction * Time.smoothDeltaTime * 3); 
			// Footsteps play as dot falls past 0.9 and past 0.3, two per cell; lastDot holds the
			// previous frame's value.
			if (dot <= .3f && lastDot > .3f)
			{
				AudioManager.Play ("footstep1", false);
			}
			if (dot <= .9f && lastDot > .9f)
			{
				AudioManager.Play ("footstep2", false);
			}
			lastDot = dot;
		}
	}

	/// <summary>
	/// Waits for the turn state to begin, then clears the turn flags so the turn plays only once,
	/// then waits for it to end. Finally it snaps the model's yaw to the nearest multiple of 90;
	/// for example, 88.7 becomes 90.
	/// </summary>
	private IEnumerator doTurn(int anim, bool continueWalking)
	{
		animator.SetBool("Moving", false);
		
		// Once the animation starts, disable turning
		while (currentAnimationIndex() != anim || animator.IsInTransition(0))
		{
            yield return new WaitForEndOfFrame();
		}

		AudioManager.Play ("rotate", false);
		
		// After the animation is playing, reset, and wait for it to finish before accepting turn input
        animator.SetBool("TurnLeft", false);
        animator.SetBool("TurnRight", false);
		while (currentAnimationIndex() == anim || animator.IsInTransition(0)) 
		{
            yield return new WaitForEndOfFrame();
		}
		
		// Now that the animation is finished, reset the turn state
		float angle = Mathf.Round(characterModel.transform.rotation.eulerAngles.y / 90);
		angle *= 90;
		characterModel.transform.rotation = Quaternion.Euler(0, angle, 0);

		// Try to turn again, or update the target position
		if (!TryTurn())
		{
			if (buttonPressed)
			{
				UpdateTargetPosition();
			}
			else
			{
				StopWalk();
			}
		}
	}
	/// <summary>
	/// Starts a left turn for wheelDirection 1 or the A key, and a right turn for 2 or the D key.
	/// It returns true whenever wheelDirection is nonzero or either key is held, and callers treat
	/// that as a turn taking priority over walking.
	/// </summary>
	private bool TryTurn()
	{
		if (wheelDirection == 1 || Input.GetKey(KeyCode.A))
		{
            animator.SetBool("TurnLeft", true);
			StartCoroutine(doTurn(turnLeftAnimation,shouldWalk));
		}
		else if (wheelDirection == 2 || Input.GetKey(KeyCode.D))
		{
            animator.SetBool("TurnRight", true);
			StartCoroutine(doTurn(turnRightAnimation,shouldWalk));
		}			
		return wheelDirection != 0 || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.A);
	}
	
	/// <summary>
	/// StompMagnitude, set by UpdateTargetPosition, selects the stomp animation; the block is
	/// removed 0.15 s after one of the stomp states is reached.
	/// </summary>
	private IEnumerator StompBlock(Vector3 position, int height)
	{
		isStomping = true;
		bool waiting = true;

		// Wait until the animation has started before removing the block
		while (waiting)
		{
            yield return new WaitForEndOfFrame();
			int current = currentAnimationIndex();
			if (current == stompAnimation1 || current == stompAnimation2 || current == stompAnimation3)
			{
				waiting = false;
			}
		}
		yield return new WaitForSeconds(.15f);
        // Zeroing the magnitude lets UpdateTargetPosition start another stomp later.
        animator.SetInteger("StompMagnitude", 0);

        Block block = World.Instance.removeBlockAtPosition(position, height);
        

        GameObject shatteredBlock = ObjectPool.instance.GetObjectForType("ShatteredBlock", true);
        // Debris is placed one unit below the block height; for example, y = 2 for height 3.
        position.y = height - 1;
        shatteredBlock.transform.position = position;

        shatteredBlock.GetComponent<BlockExplosion>().block = block;
        shatteredBlock.GetComponent<BlockExplosion>().Explode();

		// isStomping stays true until Idle is reached, which blocks another stomp; a held button
		// then resumes walking.
		while (currentAnimationIndex() != idleAnimation || animator.IsInTransition(0))
		{
			yield return new WaitForEndOfFrame();
		}
		
		isStomping = false;

		if (buttonPressed)
		{
			Walk();
		}
	}
	
	private bool canGoTo(Vector3 candidateTarget)
	{
        // A target cell must lie within -29 to 30 on x and z, and must not overlap the bounds of
        // another character placed at that character's position.
        if (candidateTarget.x > 30 || candidateTarget.z > 30 || candidateTarget.x < -29 || candidateTarget.z < -29)
		{
			return false;
		}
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

	private void UpdateTargetPosition()
	{
		// The next cell is one forward step, rounded to whole x and z.
		Vector3 candidateTarget = transform.position + directionVector(CharacterDirection.forward);
        candidateTarget.x = Mathf.Round(candidateTarget.x);
        candidateTarget.z = Mathf.Round(candidateTarget.z);

        if (!canGoTo(candidateTarget))
        {
            shouldWalk = false;
            return;
        }

		int height = 0;
		// height ends as the highest level from 1 to 3 that holds a block, or 0 if none does.
		for (int i = 1; i <= 3; i += 1)
		{
			if (World.Instance.hasBlockAtPosition(candidateTarget, i))
			{
				height = i;
			}
		}
		if (height == 0 && buttonPressed)
		{
			targetPosition = candidateTarget; 
			// The target's y is forced to 0, so walking stays on the ground plane.
			targetPosition.y = 0;
			direction = (targetPosition - transform.position).normalized;
			shouldWalk = true;
            TryDropBlock();
		}
		else if (height > 0 && buttonPressed)
		{
			// A stomp starts only if none is pending; otherwise the call does nothing and
			// shouldWalk keeps its value.
			if (animator.GetInteger("StompMagnitude") == 0 && !isStomping)
			{
				shouldWalk = false;
				animator.SetInteger("StompMagnitude", height);
				StartCoroutine(StompBlock(candidateTarget, height));
			}
		}
		else
		{
			shouldWalk = false;
		}
	}

	public override void willBecomeActive ()
	{
		base.willBecomeActive ();
	}

	public override void ToggleSwitch (bool active)
	{
		this.shouldDropBlocks = active;
		positionCurrentBlock();
	}

	private void TryDropBlock()
	{
		// No block is dropped while turn input is held, so drops happen only on straight steps.
		if (!shouldDropBlocks || wheelDirection != 0 || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D))
		{
			return;
		}
		StartCoroutine(dropBlock());
	}

    IEnumerator dropBlock()
    {
        // Instantiates the animated block at blockHolder; BlockCharacterAnimatedBlock.Drop then
        // places it in the world.
        GameObject dropBlock = (GameObject)GameObject.Instantiate(Resources.Load("BuildingObjects/BlockManAnimatedBlock", typeof(GameObject)));
        dropBlock.transform.position = blockHolder.transform.position;

        dropBlock.GetComponent<BlockCharacterAnimatedBlock>().Drop();
        yield return new WaitForEndOfFrame();
    }

    private void AddBlockToBackPack()
    {
        if(currentBlockInBackPack != null)
        {
            return;
        }  

    }
    
    private void positionCurrentBlock()
    {
    }
}
