/*
 * Dispatches finger events to the tool controls, the camera or character selection. A finger that
 * lands on the UI layer is ignored. Otherwise ToolController gets first claim, and an unclaimed
 * finger becomes the one that drags the camera. Pinch and two-finger drag reach the camera only
 * while no finger is bound to the tools. A tap that starts and ends over the same character
 * selects it, which rebuilds the tools and points the camera target at that character.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TouchController : MonoBehaviour
{
	public GameObject cameraHolder;

	public GameObject toolControllerHolder;

	public GameObject cameraControllerHolder;

	public GameObject[] characters;

	public GameObject cameraTarget;

	public GameObject UICameraHolder;

	private ToolController toolController;

	private CameraController cameraController;

	/// <summary>
	/// Index of the finger driving camera drags, or -1 for none; a later unclaimed finger replaces
	/// it.
	/// </summary>
	private int cameraReceiver = -1;

	public bool selectCharactersInWorld = true;

	/// <summary>
	/// Fingers currently bound to the tool controller; while this holds any entry, pinch and
	/// two-finger drags leave the camera alone.
	/// </summary>
	private Dictionary<int, TouchReceiver> receivers = new Dictionary<int, TouchReceiver>();

	/// <summary>
	/// Nearest character under the most recent finger down, kept until any finger lifts.
	/// </summary>
	private GameObject pickedCharacterCandidate;

	private void Start()
	{
		this.toolController = this.toolControllerHolder.GetComponent<ToolController>();
		this.cameraController = this.cameraControllerHolder.GetComponent<CameraController>();
		// The Contains check keeps each Character once in the shared static list, however many
		// times the nested loops reach it.
		foreach (GameObject characterObject in this.characters)
		{
			foreach (GameObject otherObject in this.characters)
			{
				Character other = otherObject.GetComponent<Character>();
				if (!Character.allCharacters.Contains(other)) Character.allCharacters.Add(other);
			}
		}
	}

	private void HandleFingerGesturesOnTwoFingerDragMove(Vector2 fingerPos, Vector2 delta)
	{
		if (this.receivers.Count == 0)
		{
			this.cameraController.FingerGestures_OnTwoFingerDragMove(fingerPos, delta);
		}
	}

	private void HandleFingerGesturesOnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
	{
		if (this.receivers.Count == 0)
		{
			this.cameraController.FingerGestures_OnPinchMove(fingerPos1, fingerPos2, delta);
		}
	}

	private void HandleFingerGesturesOnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		// A UI hit returns before any binding, so this finger's moves and lift go to neither the
		// tools nor the camera.
		if (this.didHitUI(fingerPos))
		{
			return;
		}
		if (this.selectCharactersInWorld)
		{
			this.pickedCharacterCandidate = this.pickCharacter(fingerPos);
		}
		if (this.toolController.acceptTouch(fingerIndex, fingerPos))
		{
			this.receivers[fingerIndex] = this.toolController;
			this.receivers[fingerIndex].FingerDown(fingerIndex, fingerPos);
		}
		else
		{
			this.cameraReceiver = fingerIndex;
		}
	}

	private void HandleFingerGesturesOnFingerMove(int fingerIndex, Vector2 fingerPos, Vector2 previousPosition)
	{
		if (this.receivers.ContainsKey(fingerIndex))
		{
			this.receivers[fingerIndex].FingerMove(fingerIndex, fingerPos);
		}
		else if (fingerIndex == this.cameraReceiver)
		{
			// Passes the movement since the previous event as the drag delta.
			this.cameraController.FingerGestures_OnDragMove(fingerPos, fingerPos - previousPosition);
		}
	}

	private void HandleFingerGesturesOnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		if (this.receivers.ContainsKey(fingerIndex))
		{
			this.receivers[fingerIndex].FingerUp(fingerIndex, fingerPos, timeHeldDown);
			this.receivers.Remove(fingerIndex);
		}
		else if (this.pickedCharacterCandidate != null)
		{
			GameObject pickedCharacter = this.pickCharacter(fingerPos);
			if (pickedCharacter == this.pickedCharacterCandidate)
			{
				this.SelectCharacter(pickedCharacter, true);
				AudioManager.Play("select", false);
			}
		}
		if (this.cameraReceiver == fingerIndex)
		{
			this.cameraReceiver = -1;
		}
		// Cleared on every lift, including lifts of fingers other than the one that set it.
		this.pickedCharacterCandidate = null;
	}

	private GameObject pickCharacter(Vector2 fingerPos)
	{
		ArrayList hits = new ArrayList();
		Ray ray = Camera.main.ScreenPointToRay(fingerPos);
		foreach (GameObject characterObject in this.characters)
		{
			Character character = characterObject.GetComponent<Character>();
			Bounds bounds = character.bounds;
			// The copied bounds are re-centred one unit above the object's position, so only their
			// size comes from the component.
			bounds.center = characterObject.transform.position + Vector3.up;
			if (bounds.IntersectRay(ray))
			{
				hits.Add(characterObject);
			}
		}
		GameObject result = null;
		float closestDistance = float.MaxValue;
		// Keeps the hit whose origin is nearest the main camera, so hits at 5 and 12 units return
		// the one at 5; the result is null when nothing is hit.
		foreach (GameObject hit in hits)
		{
			float distance = Vector3.Distance(Camera.main.transform.position, hit.transform.position);
			if (distance < closestDistance)
			{
				closestDistance = distance;
				result = hit;
			}
		}
		return result;
	}

	/// <summary>
	/// Unlike pickCharacter, this selects the first intersecting character in array order rather
	/// than the nearest one.
	/// </summary>
	private void TryPickCharacter(Vector2 fingerPos)
	{
		Ray ray = Camera.main.ScreenPointToRay(fingerPos);
		foreach (GameObject characterObject in this.characters)
		{
			Character character = characterObject.GetComponent<Character>();
			Bounds bounds = character.bounds;
			bounds.center = characterObject.transform.position + Vector3.up;
			if (bounds.IntersectRay(ray))
			{
				this.selectCharacter(character, true);
				return;
			}
		}
	}

	private bool didHitUI(Vector2 position)
	{
		Ray ray = this.UICameraHolder.camera.ScreenPointToRay(position);
		RaycastHit raycastHit;
		// Only colliders in layer mask 8192 within 1000 units count as UI.
		return Physics.Raycast(ray, out raycastHit, 1000f, 8192);
	}

	private void OnFingerDown(FingerEvent e)
	{
		this.HandleFingerGesturesOnFingerDown(e.Finger.Index, e.Finger.Position);
	}

	private void OnFingerUp(FingerUpEvent e)
	{
		this.HandleFingerGesturesOnFingerUp(e.Finger.Index, e.Finger.Position, e.TimeHeldDown);
	}

	private void OnFingerMove(FingerMotionEvent e)
	{
		this.HandleFingerGesturesOnFingerMove(e.Finger.Index, e.Finger.Position, e.Finger.PreviousPosition);
	}

	private void OnPinch(PinchGesture gesture)
	{
		// Ignored entirely while any finger is bound to the tools; only the Updated phase moves
		// the camera.
		if (this.receivers.Count > 0)
		{
			return;
		}
		if (gesture.Phase == ContinuousGesturePhase.Updated)
		{
			this.HandleFingerGesturesOnPinchMove(gesture.Fingers[0].Position, gesture.Fingers[1].Position, gesture.Delta);
		}
	}

	/// <summary>
	/// With activateControllers false, only the camera target changes, and the tool set and active
	/// character stay as they were.
	/// </summary>
	private void selectCharacter(Character character, bool activateControllers = true)
	{
		if (activateControllers)
		{
			this.toolController.activeCharacter = character;
		}
		MoveToTargetPosition cameraTargetMover = this.cameraTarget.GetComponent<MoveToTargetPosition>();
		// The camera target follows whatever followObject returns, which need not be the
		// character's own object.
		cameraTargetMover.target = character.followObject();
	}

	public void SelectCharacter(GameObject character, bool activateControllers = true)
	{
		this.selectCharacter(character.GetComponent<Character>(), activateControllers);
		// Runs after the selection on every call to this public method.
		World.Instance.disableColliders();
	}
}
