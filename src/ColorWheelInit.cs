/*
 * Builds a two-ring colour picker and stores the chosen block type in World.Instance.currentColor.
 * Start places outer and inner swatches from prefabs and numbers their block types in one running
 * sequence, so the inner ring continues where the outer ring ends. It then creates a preview block
 * in front of the perspective camera and marks the current colour. Presses and drags go through
 * DidClick, which turns the touch point into a ring and sector index for SelectIndex and sets a
 * target rotation that Update eases the preview block towards.
 */
using UnityEngine;
using System.Collections;

public class ColorWheelInit : MonoBehaviour {

	public GameObject anchor;
	public GameObject perspectiveCam;
	public GameObject blockColorButton;
	public GameObject innerIndicator;
	public GameObject outerIndicator;
	public MainSceneMenu2 menu;
	
	private GameObject block;
	
	private float outerRing = 125f;
	private float innerRing = 95f;

	private ArrayList swatches = new ArrayList();
	private Quaternion blockTargetRotation = Quaternion.Euler(Vector3.zero);
	
	// Use this for initialization
	void Start () {
	
		int blockIndex = 0;
		
		// This is half of a 22.5 degree step, so swatch centres sit at 11.25, 33.75 degrees and so
		// on, and each 22.5 degree sector of the touch angle covers one swatch.
		float offset = 0.5f * 22.5f * Mathf.PI / 180f;
		for(float angle = offset; angle < 2*Mathf.PI + offset; angle += 22.5f*Mathf.PI / 180f)
		{
			GameObject colorOuter = (GameObject)Instantiate(Resources.Load("GUI/ColorWheelOuter", typeof(GameObject)));
			colorOuter.transform.parent = transform;
			colorOuter.transform.localPosition = new Vector3(outerRing * Mathf.Cos(angle), outerRing * Mathf.Sin(angle), -0.01f);
			colorOuter.GetComponent<UISprite>().MakePixelPerfect();
			colorOuter.transform.localRotation = Quaternion.Euler(0, 0, -90f + angle * 180 / Mathf.PI);
			
			// blockIndex is not reset between the two loops, so the inner ring's block types
			// follow on from the outer ring's.
			Color colorData = World.Instance.colorForBlockType(blockIndex++);
			ColorSwatch colorOuterComponent = colorOuter.AddComponent<ColorSwatch>();
			colorOuterComponent.color = colorData;
			
			swatches.Add(colorOuter);
		}
		
		for(float angle = offset; angle < 2*Mathf.PI + offset; angle += 22.5f*Mathf.PI / 180f)
		{
			GameObject colorInner = (GameObject)Instantiate(Resources.Load("GUI/ColorWheelInner", typeof(GameObject)));
			colorInner.transform.parent = transform;
			colorInner.transform.localPosition = new Vector3(innerRing * Mathf.Cos(angle), innerRing * Mathf.Sin(angle), -0.01f);
			colorInner.transform.localRotation = Quaternion.Euler(0, 0, -90f + angle * 180 / Mathf.PI);
			colorInner.GetComponent<UISprite>().MakePixelPerfect();
			
			Color colorData = World.Instance.colorForBlockType(blockIndex++);
			ColorSwatch colorInnerComponent = colorInner.AddComponent<ColorSwatch>();
			colorInnerComponent.color = colorData;
			swatches.Add(colorInner);
		}
		
		block = (GameObject)Instantiate(Resources.Load("BuildingObjects/ColoredBlock", typeof(GameObject)));
		block.transform.parent = perspectiveCam.transform;
		block.transform.localPosition = Vector3.forward * 10;
		
		SelectIndex(World.Instance.currentColor);
	}
	
	void OnPress() {
		DidClick(false);
	}
	
	void OnDrag(Vector2 position) {
		DidClick(true);
	}
	
	void DidClick(bool isDrag) {
		
		Vector2 point = UICamera.lastTouchPosition;
		point.x -= Screen.width * 0.5f;
		point.y -= Screen.height * 0.5f;
		
		float distance = point.magnitude;
		// The distance is divided by the scale of the wheel's grandparent so that it is in the
		// same units as outerRing and innerRing; the screen centre is taken as the wheel centre.
		distance /= transform.parent.parent.localScale.x;
		
		
		// A tap outside 80 to 180 units closes the wheel. A drag that leaves the ring only stops
		// selecting, and a tap between 139 and 180 does nothing.
		if(isDrag == false)
		{
			if(distance > 180 || distance < 80)
			{
				menu.DidSelectColor();
				return;
			}
		}
		
		if(distance < 80)
			return;
		
		if(distance > 139)
			return;
		
		float angle = Mathf.Atan2(point.y, point.x) * 180 / Mathf.PI;
		
		if(angle < 0)
			angle += 360;
		
		int oldIndex = World.Instance.currentColor;
		
		// Example: a touch 100 units straight above the centre gives an angle of 90, so index
		// (int)(90 / 22.5) = 4; because 100 is under 110 it becomes 20 on the inner ring.
		int index = (int)(angle / 22.5f);
		if(distance < 110)
			index += 16;
		
		SelectIndex(index);
		
		if(oldIndex != index)
			AudioManager.Play("colorSelect", false);
			
		RotateBlockTowardsPoint(point);
	}
	
	void RotateBlockTowardsPoint(Vector2 screenPosition) {
		Vector3 rotationAngle = Vector3.zero;
		
		float t = Mathf.Atan2(screenPosition.y, screenPosition.x);
		rotationAngle.x = Mathf.Sin(t);
		rotationAngle.y = -Mathf.Cos(t);
		
		// The tilt is at most about 28.6 degrees on x and y; a touch to the right (t = 0) gives
		// Euler(0, -28.6, 0).
		blockTargetRotation = Quaternion.Euler(0.5f * rotationAngle * 180 / Mathf.PI);
	}
	
	void SelectIndex(int index) {
		if(index > 15)
		{
			outerIndicator.SetActive(false);
			innerIndicator.SetActive(true);
			
			// Inner indices wrap through cos and sin: index 20 gives 450 + 11.25 degrees, the same
			// direction as sector 4.
			float angle = (float)index * 2 * Mathf.PI / 16f + 0.5f*22.5f * Mathf.PI / 180f;
			innerIndicator.transform.localPosition = new Vector3(innerRing * Mathf.Cos(angle), innerRing * Mathf.Sin(angle), 0.3f);
			innerIndicator.transform.localRotation = Quaternion.Euler(0, 0, -90f + angle * 180 / Mathf.PI);
		}
		else
		{
			outerIndicator.SetActive(true);
			innerIndicator.SetActive(false);
			
			float angle = (float)index * 2 * Mathf.PI / 16f + 0.5f*22.5f * Mathf.PI / 180f;
			outerIndicator.transform.localPosition = new Vector3(outerRing * Mathf.Cos(angle), outerRing * Mathf.Sin(angle), 0.3f);
			outerIndicator.transform.localRotation = Quaternion.Euler(0, 0, -90f + angle * 180 / Mathf.PI);
		}
		
		World.Instance.currentColor = index;
	}
	
	void Update() {
		// Each frame the block covers 2 × deltaTime of the remaining rotation, so it slows as it
		// nears the target.
		block.transform.rotation = Quaternion.Lerp(block.transform.rotation, blockTargetRotation, 2 * Time.deltaTime);
	}
	
	public void MakeActive(bool active) {
		gameObject.SetActive(active);
		
		// block is only created in Start, so it can still be null if this runs first.
		if(block != null)
			block.SetActive(active);
	}
}
