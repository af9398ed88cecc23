/*
 * Builds the on-screen control set for whichever character is active and routes touches to it.
 * Assigning activeCharacter runs the character's activation callbacks, rebuilds the controls
 * through UpdateTools and raises changedActiveCharacter. UpdateTools picks a builder from the
 * character's toolSet. Each builder instantiates prefabs from Resources under the panels and
 * records them in toolHolders, and then every holder is scaled and spaced by screen width. Touches
 * are offered to the collected HUD modules in turn. The module that accepts is remembered for that
 * finger and gets its down, move and up events until the finger lifts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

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

	/// <summary>
	/// Instantiated control GameObjects for the current tool set, in the order the builder added
	/// them; UpdateTools sends each one HideAndDie and empties the list before rebuilding.
	/// </summary>
	public ArrayList toolHolders = new ArrayList();

	/// <summary>
	/// The HUDModuleBase components found on toolHolders, in the same order; acceptTouch tries them
	/// in this order.
	/// </summary>
	private ArrayList tools = new ArrayList();

	/// <summary>
	/// Maps a finger index to the module that accepted it; an entry lives from acceptTouch until
	/// FingerUp or the next UpdateTools.
	/// </summary>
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
			// Order matters here: the old character gets willDeactivateCharacter before the
			// switch, and didDeactivateCharacter only after the new character is active and its
			// controls are built.
			if (this._activeCharacter != value)
			{
				Character previousCharacter = this._activeCharacter;
				if (this._activeCharacter != null)
				{
					this._activeCharacter.willDeactivateCharacter();
				}
				this._activeCharacter = value;
				this._activeCharacter.willBecomeActive();
				this._activeCharacter.isIdling = false;
				this.UpdateTools();
				if (previousCharacter != null)
				{
					previousCharacter.didDeactivateCharacter();
				}
			}
			// This sits outside the change check, so listeners are notified even when the same
			// character is assigned again.
			if (this.changedActiveCharacter != null)
			{
				this.changedActiveCharacter(this._activeCharacter);
			}
		}
	}

	private void UpdateTools()
	{
		// Clearing first drops finger routes to modules that are about to be discarded, so later
		// move or up events for those fingers are ignored.
		this.receivers.Clear();
		foreach (GameObject toolHolder in this.toolHolders)
		{
			toolHolder.SendMessage("HideAndDie");
		}
		this.toolHolders.Clear();
		this.tools.Clear();
		// toolSet 3 builds nothing, which leaves no tools to accept touches; 2 and any value not
		// listed fall through to CraneButtons.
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
		// Both factors follow screen width: at 1200 pixels, scale is 0.3 and spacing is 1; at 2400
		// pixels they are 0.6 and 2.
		float scale = Screen.width / 4000f;
		float spacing = Screen.width / 1200f;
		foreach (GameObject toolHolder in this.toolHolders)
		{
			HUDModuleBase tool = toolHolder.GetComponent<HUDModuleBase>();
			// Holders without a HUDModuleBase are still scaled and placed but never receive
			// touches.
			if (tool != null)
			{
				this.tools.Add(tool);
				// This is set after _activeCharacter is assigned, so each module targets the new
				// character.
				tool.targetCharacter = this.activeCharacter;
				tool.activeCamera = this.activeCamera;
			}
			// This replaces any scale a builder set, such as the 0.3 in ScrollWheel and BigBall.
			toolHolder.transform.localScale = Vector3.one * scale;
			// Scales the builder's panel-relative offset, so the lever's (0.6, -0.1, 0) becomes
			// (1.2, -0.2, 0) when spacing is 2.
			toolHolder.transform.localPosition *= spacing;
		}
	}

	/// <summary>
	/// Puts a ball at the bottom right, a small cube button on the right panel and a stretch wheel
	/// at the bottom left.
	/// </summary>
	private void ScrollWheel()
	{
		GameObject ball = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/Ball", typeof(GameObject))) as GameObject;
		// Parenting comes before setting localPosition so that the offset is measured in the
		// panel's space, as in every builder.
		ball.transform.parent = this.bottomRightPanel.transform;
		ball.transform.localPosition = new Vector3(-0.35f, 0.35f, 2f);
		GameObject cubeButton = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/CubeButton", typeof(GameObject))) as GameObject;
		cubeButton.transform.parent = this.rightPanel.transform;
		cubeButton.transform.localPosition = Vector3.zero;
		cubeButton.transform.localScale = Vector3.one * 0.3f;
		GameObject stretchWheel = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/StretchWheel", typeof(GameObject))) as GameObject;
		stretchWheel.transform.parent = this.bottomLeftPanel.transform;
		stretchWheel.transform.localPosition = new Vector3(0f, 0.65f, 0f);
		this.toolHolders.Add(ball);
		this.toolHolders.Add(cubeButton);
		this.toolHolders.Add(stretchWheel);
	}

	/// <summary>
	/// Paint layout; the paint button is added before the ball, so it gets the first chance at a
	/// touch in acceptTouch.
	/// </summary>
	private void PaintButtons()
	{
		GameObject ball = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/Ball", typeof(GameObject))) as GameObject;
		ball.transform.parent = this.bottomRightPanel.transform;
		ball.transform.localPosition = new Vector3(-0.35f, 0.35f, 2f);
		GameObject paintButton = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/PaintButton", typeof(GameObject))) as GameObject;
		paintButton.transform.parent = this.bottomLeftPanel.transform;
		paintButton.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		this.toolHolders.Add(paintButton);
		this.toolHolders.Add(ball);
	}

	/// <summary>
	/// Block layout with a toggle on the right, a walk button at the bottom right and a lever at
	/// the bottom left; the toggle is offered touches first.
	/// </summary>
	private void BlockButtons()
	{
		GameObject toggleButton = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/ToggleButton", typeof(GameObject))) as GameObject;
		toggleButton.transform.parent = this.rightPanel.transform;
		toggleButton.transform.localPosition = Vector3.zero;
		GameObject walkButton = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/BlockWalkButton", typeof(GameObject))) as GameObject;
		walkButton.transform.parent = this.bottomRightPanel.transform;
		walkButton.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		GameObject lever = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/Lever", typeof(GameObject))) as GameObject;
		lever.transform.parent = this.bottomLeftPanel.transform;
		lever.transform.localPosition = new Vector3(0.6f, -0.1f, 0f);
		this.toolHolders.Add(toggleButton);
		this.toolHolders.Add(walkButton);
		this.toolHolders.Add(lever);
	}

	/// <summary>
	/// Like BlockButtons, but a walk button and a jump button take the places of the block walk
	/// button and the toggle.
	/// </summary>
	private void BlockButtons2()
	{
		GameObject walkButton = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/WalkButton", typeof(GameObject))) as GameObject;
		walkButton.transform.parent = this.bottomRightPanel.transform;
		walkButton.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		GameObject jumpButton = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/JumpButton", typeof(GameObject))) as GameObject;
		jumpButton.transform.parent = this.rightPanel.transform;
		jumpButton.transform.localPosition = Vector3.zero;
		GameObject lever = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/Lever", typeof(GameObject))) as GameObject;
		lever.transform.parent = this.bottomLeftPanel.transform;
		lever.transform.localPosition = new Vector3(0.6f, -0.1f, 0f);
		this.toolHolders.Add(walkButton);
		this.toolHolders.Add(jumpButton);
		this.toolHolders.Add(lever);
	}

	/// <summary>
	/// Default layout for toolSet values that are not listed: a ball, a crane button and a lever.
	/// </summary>
	private void CraneButtons()
	{
		GameObject ball = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/Ball", typeof(GameObject))) as GameObject;
		ball.transform.parent = this.bottomRightPanel.transform;
		ball.transform.localPosition = new Vector3(-0.35f, 0.35f, 2f);
		GameObject craneButton = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/CraneButton", typeof(GameObject))) as GameObject;
		craneButton.transform.parent = this.rightPanel.transform;
		craneButton.transform.localPosition = Vector3.zero;
		GameObject lever = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/Lever", typeof(GameObject))) as GameObject;
		lever.transform.parent = this.bottomLeftPanel.transform;
		lever.transform.localPosition = new Vector3(0.6f, -0.1f, 0f);
		this.toolHolders.Add(ball);
		this.toolHolders.Add(craneButton);
		this.toolHolders.Add(lever);
	}

	/// <summary>
	/// Puts a ball at the bottom right and a paint-ball toggle at the bottom left.
	/// </summary>
	private void BigBall()
	{
		GameObject ball = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/Ball", typeof(GameObject))) as GameObject;
		ball.transform.parent = this.bottomRightPanel.transform;
		ball.transform.localPosition = new Vector3(-0.35f, 0.35f, 2f);
		ball.transform.localScale = Vector3.one * 0.3f;
		GameObject toggleButton = UnityEngine.Object.Instantiate(Resources.Load("HUD/controls/PaintBallToggleButton", typeof(GameObject))) as GameObject;
		toggleButton.transform.parent = this.bottomLeftPanel.transform;
		toggleButton.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		this.toolHolders.Add(ball);
		this.toolHolders.Add(toggleButton);
	}

	private void Joystick()
	{
	}

	/// <summary>
	/// Offers the touch to each module in tools order; the first one that accepts is bound to the
	/// finger, and later modules are not asked. Returns false when none accept, including when the
	/// set is empty.
	/// </summary>
	public override bool acceptTouch(int fingerIndex, Vector2 fingerPos)
	{
		foreach (HUDModuleBase tool in this.tools)
		{
			if (tool.acceptTouch(fingerPos))
			{
				this.receivers[fingerIndex] = tool;
				return true;
			}
		}
		return false;
	}

	public override void FingerDown(int fingerIndex, Vector2 fingerPos)
	{
		// Fingers never bound by acceptTouch are ignored.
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
			// Unbinding on lift lets the same finger index be routed afresh the next time it
			// touches.
			this.receivers.Remove(fingerIndex);
		}
	}

	/// <summary>
	/// Only hides the holders; they stay in toolHolders and tools, so acceptTouch still consults
	/// their modules until the next rebuild.
	/// </summary>
	public void DeactivateTools()
	{
		foreach (GameObject toolHolder in this.toolHolders)
		{
			toolHolder.SetActive(false);
		}
	}

	/// <summary>
	/// Returns one entry per holder in toolHolders order; an entry is null where the holder has no
	/// HUDModuleBase, whereas tools skips such holders.
	/// </summary>
	public HUDModuleBase[] GetTools()
	{
		int count = this.toolHolders.Count;
		HUDModuleBase[] result = new HUDModuleBase[count];
		for (int i = 0; i < count; i++)
		{
			result[i] = (this.toolHolders[i] as GameObject).GetComponent<HUDModuleBase>();
		}
		return result;
	}
}
