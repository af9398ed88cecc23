using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the on-screen control set for the active character and forwards each finger to the tool
/// that claimed it.
/// </summary>
public class ToolController : TouchReceiver
{
	public delegate void ChangedCharacterEventHandler(Character character);

	public GameObject leftPanel;

	public GameObject rightPanel;

	public GameObject bottomLeftPanel;

	public GameObject bottomRightPanel;

	public GameObject activeCharacterHolder;

	[NonSerialized]
	private Character _activeCharacter;

	public GameObject ToolsLeftAnchor;

	public ArrayList toolHolders = new ArrayList();

	private ArrayList tools = new ArrayList();

	private Dictionary<int, TouchReceiver> receivers = new Dictionary<int, TouchReceiver>();

	public event ToolController.ChangedCharacterEventHandler changedActiveCharacter;

	public Character activeCharacter
	{
		get
		{
			return this._activeCharacter;
		}
		set
		{
			// The old character is told it will deactivate before the switch. It is told it did
			// deactivate only after the new tools exist.
			if (this._activeCharacter != value)
			{
				Character x = this._activeCharacter;
				if (this._activeCharacter != null)
				{
					this._activeCharacter.willDeactivateCharacter();
				}
				this._activeCharacter = value;
				this._activeCharacter.willBecomeActive();
				this._activeCharacter.isIdling = false;
				this.UpdateTools();
				if (x != null)
				{
					x.didDeactivateCharacter();
				}
			}
			// Listeners are notified on every assignment, including one that sets the same
			// character again.
			if (this.changedActiveCharacter != null)
			{
				this.changedActiveCharacter(this._activeCharacter);
			}
		}
	}

	/// <summary>
	/// Replaces all tools with the set chosen by the active character's toolSet.
	/// </summary>
	private void UpdateTools()
	{
		// Finger routes are dropped together with the old tools. A finger still held on an old
		// tool gets no further moves or lift from this controller.
		this.receivers.Clear();
		foreach (GameObject gameObject in this.toolHolders)
		{
			// Uses SendMessage, so every holder needs a receiver for this message or Unity logs an
			// error.
			gameObject.SendMessage("HideAndDie");
		}
		this.toolHolders.Clear();
		this.tools.Clear();
		// Set 3 builds nothing, so that character has no tools. Any value not listed here, for
		// example 2, gets the crane set.
		if (this._activeCharacter.toolSet == 0)
		{
			this.BlockButtons();
		}
		else if (this._activeCharacter.toolSet == 1)
		{
			this.PaintButtons();
		}
		else if (this._activeCharacter.toolSet == 3)
		{
			this.Joystick();
		}
		else if (this._activeCharacter.toolSet == 4)
		{
			this.ScrollWheel();
		}
		else if (this._activeCharacter.toolSet == 5)
		{
			this.BigBall();
		}
		else if (this._activeCharacter.toolSet == 6)
		{
			this.BlockButtons2();
		}
		else
		{
			this.CraneButtons();
		}
		float num = 0.15f;
		float num2 = 0.5f;
		// Scale and spacing follow screen width. For example, at 2048 pixels wide the tools are
		// scaled by 0.512 and their positions are pushed out by about 1.71.
		num = (float)Screen.width / 4000f;
		num2 = (float)Screen.width / 1200f;
		// This runs after the builders, so the positions they set are the ones multiplied. Any
		// scale they set is replaced.
		foreach (GameObject gameObject2 in this.toolHolders)
		{
			HUDModuleBase component = gameObject2.GetComponent<HUDModuleBase>();
			if (component != null)
			{
				// Only holders that have a HUDModuleBase can receive touches. Their order in
				// toolHolders decides which tool is asked first.
				this.tools.Add(component);
				component.targetCharacter = this.activeCharacter;
				component.activeCamera = this.activeCamera;
			}
			gameObject2.transform.localScale = Vector3.one * num;
			gameObject2.transform.localPosition *= num2;
		}
	}

	private void ScrollWheel()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/Ball", typeof(GameObject))) as GameObject;
		gameObject.transform.parent = this.bottomRightPanel.transform;
		gameObject.transform.localPosition = new Vector3(-0.35f, 0.35f, 2f);
		GameObject gameObject2 = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/CubeButton", typeof(GameObject))) as GameObject;
		gameObject2.transform.parent = this.rightPanel.transform;
		gameObject2.transform.localPosition = Vector3.zero;
		gameObject2.transform.localScale = Vector3.one * 0.3f;
		GameObject gameObject3 = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/StretchWheel", typeof(GameObject))) as GameObject;
		gameObject3.transform.parent = this.bottomLeftPanel.transform;
		gameObject3.transform.localPosition = new Vector3(0f, 0.65f, 0f);
		this.toolHolders.Add(gameObject);
		this.toolHolders.Add(gameObject2);
		this.toolHolders.Add(gameObject3);
	}

	private void PaintButtons()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/Ball", typeof(GameObject))) as GameObject;
		gameObject.transform.parent = this.bottomRightPanel.transform;
		gameObject.transform.localPosition = new Vector3(-0.35f, 0.35f, 2f);
		GameObject gameObject2 = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/PaintButton", typeof(GameObject))) as GameObject;
		gameObject2.transform.parent = this.bottomLeftPanel.transform;
		gameObject2.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		// The paint button is added before the ball, so it gets the first chance at a touch.
		this.toolHolders.Add(gameObject2);
		this.toolHolders.Add(gameObject);
	}

	private void BlockButtons()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/ToggleButton", typeof(GameObject))) as GameObject;
		gameObject.transform.parent = this.rightPanel.transform;
		gameObject.transform.localPosition = Vector3.zero;
		GameObject gameObject2 = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/BlockWalkButton", typeof(GameObject))) as GameObject;
		gameObject2.transform.parent = this.bottomRightPanel.transform;
		gameObject2.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		GameObject gameObject3 = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/Lever", typeof(GameObject))) as GameObject;
		gameObject3.transform.parent = this.bottomLeftPanel.transform;
		gameObject3.transform.localPosition = new Vector3(0.6f, -0.1f, 0f);
		this.toolHolders.Add(gameObject);
		this.toolHolders.Add(gameObject2);
		this.toolHolders.Add(gameObject3);
	}

	private void BlockButtons2()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/WalkButton", typeof(GameObject))) as GameObject;
		gameObject.transform.parent = this.bottomRightPanel.transform;
		gameObject.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		GameObject gameObject2 = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/JumpButton", typeof(GameObject))) as GameObject;
		gameObject2.transform.parent = this.rightPanel.transform;
		gameObject2.transform.localPosition = Vector3.zero;
		GameObject gameObject3 = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/Lever", typeof(GameObject))) as GameObject;
		gameObject3.transform.parent = this.bottomLeftPanel.transform;
		gameObject3.transform.localPosition = new Vector3(0.6f, -0.1f, 0f);
		this.toolHolders.Add(gameObject);
		this.toolHolders.Add(gameObject2);
		this.toolHolders.Add(gameObject3);
	}

	private void CraneButtons()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/Ball", typeof(GameObject))) as GameObject;
		gameObject.transform.parent = this.bottomRightPanel.transform;
		gameObject.transform.localPosition = new Vector3(-0.35f, 0.35f, 2f);
		GameObject gameObject2 = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/CraneButton", typeof(GameObject))) as GameObject;
		gameObject2.transform.parent = this.rightPanel.transform;
		gameObject2.transform.localPosition = Vector3.zero;
		GameObject gameObject3 = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/Lever", typeof(GameObject))) as GameObject;
		gameObject3.transform.parent = this.bottomLeftPanel.transform;
		gameObject3.transform.localPosition = new Vector3(0.6f, -0.1f, 0f);
		this.toolHolders.Add(gameObject);
		this.toolHolders.Add(gameObject2);
		this.toolHolders.Add(gameObject3);
	}

	private void BigBall()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/Ball", typeof(GameObject))) as GameObject;
		gameObject.transform.parent = this.bottomRightPanel.transform;
		gameObject.transform.localPosition = new Vector3(-0.35f, 0.35f, 2f);
		gameObject.transform.localScale = Vector3.one * 0.3f;
		GameObject gameObject2 = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/PaintBallToggleButton", typeof(GameObject))) as GameObject;
		gameObject2.transform.parent = this.bottomLeftPanel.transform;
		gameObject2.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		this.toolHolders.Add(gameObject);
		this.toolHolders.Add(gameObject2);
	}

	private void Joystick()
	{
	}

	/// <summary>
	/// The first tool that accepts the position owns this finger until it lifts.
	/// </summary>
	public override bool acceptTouch(int fingerIndex, Vector2 fingerPos)
	{
		foreach (HUDModuleBase hudmoduleBase in this.tools)
		{
			if (hudmoduleBase.acceptTouch(fingerPos))
			{
				this.receivers[fingerIndex] = hudmoduleBase;
				return true;
			}
		}
		return false;
	}

	public override void FingerDown(int fingerIndex, Vector2 fingerPos)
	{
		if (this.receivers.ContainsKey(fingerIndex))
		{
			this.receivers[fingerIndex].FingerDown(fingerIndex, fingerPos);
		}
	}

	public override void FingerMove(int fingerIndex, Vector2 fingerPos)
	{
		if (this.receivers.ContainsKey(fingerIndex))
		{
			this.receivers[fingerIndex].FingerMove(fingerIndex, fingerPos);
		}
	}

	public override void FingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		if (this.receivers.ContainsKey(fingerIndex))
		{
			this.receivers[fingerIndex].FingerUp(fingerIndex, fingerPos, timeHeldDown);
			// The route is removed after FingerUp so the finger index can be claimed again by its
			// next touch.
			this.receivers.Remove(fingerIndex);
		}
	}

	/// <summary>
	/// Hidden tools stay in the lists, so acceptTouch still asks them.
	/// </summary>
	public void DeactivateTools()
	{
		foreach (GameObject gameObject in this.toolHolders)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns one entry per holder, in holder order. The entry is null when a holder has no
	/// HUDModuleBase.
	/// </summary>
	public HUDModuleBase[] GetTools()
	{
		int count = this.toolHolders.Count;
		HUDModuleBase[] array = new HUDModuleBase[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = ((this.toolHolders[i] as GameObject).GetComponent<HUDModuleBase>() as HUDModuleBase);
		}
		return array;
	}
}
