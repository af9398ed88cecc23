/*
 * Drives a rolling ball character that can paint the ground it passes over. Each active frame,
 * Update turns the inherited ballRotationSpeed into camera-relative motion through the character
 * controller. It then spins the ball mesh, paints the cell underneath, trails a rubber-band point
 * that sets the rider's facing, and scales the rolling sound with the measured speed. FixedUpdate
 * refreshes world colliders ahead of the ball using the displacement that Update recorded, and
 * ToggleSwitch flips between painting and plain rolling. On deactivation, speed and effects are
 * cut and a coroutine eases the rider's tilt back toward upright.
 */
using UnityEngine;
using System.Collections;

public class BallCharacter : Character
{
    private bool isPainting = true;
    private Vector2 moveSpeed;
	private Vector3 displacement;

    private Vector3 lastPosition = Vector3.zero;
    private Vector3 movement;

    public ParticleSystem splatter;
    public GameObject ball;
    public GameObject character;
    public GameObject furBall;
    private float speed;
    private float angle;
    /// <summary>
    /// A point that trails the ball at about 0.9 units; UpdateAngles uses the direction from it to
    /// the ball to set the rider's facing.
    /// </summary>
    private Vector3 rubberBandPosition;
    /// <summary>
    /// Rounded x and z of the last painted cell, so Paint acts once per cell rather than every
    /// frame.
    /// </summary>
    private int lastX;
    private int lastZ;
    /// <summary>
    /// Ground speed in units per second, measured from frame-to-frame position; it drives the audio
    /// and the splash check in Paint.
    /// </summary>
    private float soundSpeed;


	void Start ()
    {
        Initialize();
	
        rubberBandPosition = character.transform.position;
        bounds.size = new Vector3(1.5f, 3, 1.5f);
        bounds.center = Vector3.up * 1.5f;

	}


    public override void willDeactivateCharacter()
    {
        base.willDeactivateCharacter();
        speed = 0;
        splatter.emissionRate = 0;
        audio.Stop();
    }
    public override void didDeactivateCharacter()
    {
        base.didDeactivateCharacter();

        StartCoroutine(slowDown());
    }

    /// <summary>
    /// Eases the rider's forward tilt and the animator Speed toward zero at a rate of 2 per second,
    /// one step per frame. The loop quits early once the character is active again, so it cannot
    /// fight Update.
    /// </summary>
    IEnumerator slowDown()
    {
        float angle = character.transform.eulerAngles.x;

        while (speed > 0 || Mathf.Abs(character.transform.rotation.eulerAngles.x) > 1)
        {
            Quaternion rotate = Quaternion.Euler(new Vector3(angle, character.transform.rotation.eulerAngles.y, 0));
            character.transform.rotation = rotate;
            angle = Mathf.Lerp(angle, 0, Time.deltaTime * 2);
            speed = Mathf.Lerp(speed, 0, Time.deltaTime * 2);
            animator.SetFloat("Speed", speed);

            yield return new WaitForEndOfFrame();
            if (isActive) { break; }
        }
    }

    /// <summary>
    /// Swaps the fur ball animation and the looping clip between painting and plain rolling; Update
    /// decides when the clip plays.
    /// </summary>
    public override void ToggleSwitch(bool active) 
    {
        isPainting = active;
        if (active)
        {
            furBall.animation.Play("FurBallOn");
            audio.clip = Resources.Load("audio/ballPainting") as AudioClip;
        }
        else
        {
            furBall.animation.Play("FurBallOff");
            audio.clip = Resources.Load("audio/ballRolling") as AudioClip;
        }
    }

    public override bool SwitchValue() 
    {
        return isPainting;
    }

	void Update ()
    {
        if (!isActive) { return; }
        if (isIdling)
        {
            // While idling, the input speed decays toward zero by about 7% per frame at 60 fps, so
            // the ball coasts to a stop.
            ballRotationSpeed = Vector2.Lerp(ballRotationSpeed, Vector2.zero, Time.deltaTime * 4);
        }
        Vector3 v = new Vector3(ballRotationSpeed.x, 0, ballRotationSpeed.y) * .9f;

        // Brake when painting
        if (isPainting)
        {
            // v is rebuilt from the input each frame, so this is a fixed scale of 1 - 2*deltaTime,
            // about 0.967 at 60 fps, rather than a growing brake.
            v = Vector3.Lerp(v, Vector3.zero, Time.deltaTime * 2f);
        }

        // Only the camera's yaw is used, so forward input rolls away from the camera whatever its
        // pitch.
        Quaternion rotation = Quaternion.Euler(0, Camera.main.transform.rotation.eulerAngles.y, 0);
        Vector3 move = rotation * v;
        move.y = 0;

        move *= Time.smoothDeltaTime;

        // Caps horizontal travel at 10 units per second; y is set only after the cap, so the cap
        // ignores it.
        move = Vector3.ClampMagnitude(move, 10 * Time.deltaTime);

        Vector3 currentLocation = transform.position;
        // Moving by minus the current height pulls the ball back down to y = 0 every frame.
        move.y = -transform.position.y;

        characterController.Move(move);
		// The actual displacement after collisions; FixedUpdate uses it to look ahead.
		displacement = transform.position-currentLocation;
        RotateBall();


        if (isPainting)
        {
            Paint();
            splatter.emissionRate = characterController.velocity.magnitude * 3;
        }
        else
        {
            splatter.emissionRate = 0;
        }

        // The offset point sits 0.9 units from the ball, toward the old band point. Lerping at 30
        // per second closes about half the gap per frame at 60 fps, so the band trails behind the
        // direction of travel.
        Vector3 rubberBandOffset = transform.position + (rubberBandPosition - transform.position).normalized * .9f;
        rubberBandPosition = Vector3.Lerp(rubberBandPosition, rubberBandOffset, Time.deltaTime * 30);

        UpdateAngles();

        Vector3 pos = transform.position - lastPosition;
        // Example: moving 0.1 units in a 1/60 s frame gives soundSpeed 6, so pitch 0.96 and volume
        // 0.5; below 1 unit per second the sound stops.
        soundSpeed = pos.magnitude / Time.deltaTime;
        lastPosition = transform.position;

        if (soundSpeed > 1)
        {
            if (!audio.isPlaying)
            {
                audio.Play();
            }

            audio.pitch = .9f + Mathf.Min(soundSpeed * .01f, .1f);
            audio.volume = (soundSpeed - 1) * .1f;
        }
        else if (audio.isPlaying)
        {
            audio.Stop();
        }

        // This timer gates the collision sound in OnControllerColliderHit.
        collisionSoundTimer += Time.deltaTime;
	}

    private float collisionSoundTimer;

    void OnControllerColliderHit(ControllerColliderHit hit)
    {

       // Hits on objects where the world has no block are ignored.
       if (!World.Instance.hasBlockAtPosition(hit.transform.position))
        {
            return;
        }
        if (hit.transform.CompareTag("BlockCollider") && speed > .5f && collisionSoundTimer > 1)
        {
            // Resetting the timer to a random value between 0 and 0.5 means the next collision
            // sound needs another 0.5 to 1 second.
            collisionSoundTimer = Random.Range(0, .5f);
            AudioManager.Play("ballCollided");
        }
    }

    void Paint()
    {
        // If the rounded cell is the same as the last painted one, there is nothing to do.
        if (Mathf.RoundToInt(transform.position.x) == lastX && Mathf.RoundToInt(transform.position.z) == lastZ)
        {
            return;
        }

        // The ground value is currentColor + 1, the same offset the block code uses for block
        // types.
        World.Instance.paintGroundAtPosition(transform.position, World.Instance.currentColor + 1);

        lastX = Mathf.RoundToInt(transform.position.x);
        lastZ = Mathf.RoundToInt(transform.position.z);

        // The splash plays only while rolling slower than 3 units per second.
        if (soundSpeed < 3)
        {
            AudioManager.Play("ballSplash", Random.Range(.8f, 1.1f));
        }

    }

    void UpdateAngles()
    {
        Vector3 diff = (rubberBandPosition - transform.position);
        diff.Normalize();

        // Example: a band directly on the -x side gives atan2(0, -1) = pi and a yaw of -270, which
        // equals 90 and faces +x, away from the band.
        float angleY = Mathf.Atan2(diff.z, diff.x);

        // Pitch is speed times 20, so a speed near 0.99 leans the rider about 20 degrees.
        Quaternion rotate =  Quaternion.Euler(new Vector3(speed * 20, (-angleY * 180 / Mathf.PI) - 90, 0));
        character.transform.rotation = rotate;
    }

    void RotateBall()
    {
        // At 60 fps, movement equals the velocity. Its z spins the ball around x and its x spins
        // it around -z, in degrees.
        Vector3 movement = (characterController.velocity * 60) * Time.deltaTime;

        Quaternion newRotation = Quaternion.Euler(Vector3.right * movement.z) * Quaternion.Euler(Vector3.back * movement.x);


        ball.transform.rotation = newRotation * ball.transform.rotation;

        // Speed is an exponential average: each frame keeps 85% of it and takes 15% of a target
        // capped at 0.99. Example: a movement magnitude of 2 gives a target of 0.4 * 0.99, about
        // 0.396.
        speed = speed * .85f + (Mathf.Clamp01(movement.magnitude * .2f) * .99f) * .15f;
        animator.SetFloat("Speed", speed);
    }



    void FixedUpdate()
    {
        if (!isActive) { return; }
        // Colliders are refreshed around where the ball will be if it keeps last frame's
        // displacement.
        World.Instance.UpdateCollidersForPosition(transform.position + displacement);
    }

    void Break(Vector3 move)
    {

        Vector3 target = transform.position + move;
        // Samples eight points on a unit circle around the target, every 45 degrees. It breaks
        // blocks at the first point whose height is above zero, then stops.
        for (float f = 0; f < Mathf.PI * 2; f += Mathf.PI * .25f)
        {
            Vector3 corner = new Vector3(Mathf.Sin(f), 0, Mathf.Cos(f));
            int height = World.Instance.blockHeightForPosition(target + corner);
            if (height > 0)
            {
                World.Instance.BreakBottomBlock(target + corner);
                World.Instance.BreakBottomThree(target + corner);
                return;
            }
        }
    }

}
