/*
 * Once at start, sets the x and y scale to relativeSize squared times the screen height, so 0.5
 * and 800 pixels give 0.5 × 400 = 200.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AndroidNGUIStretch : MonoBehaviour
{
	private Transform trans;

	public float relativeSize = 1f;

	private void Start()
	{
		float size = this.relativeSize * Screen.height;
		Vector3 localScale = base.transform.localScale;
		localScale.x = this.relativeSize * size;
		localScale.y = this.relativeSize * size;
		base.transform.localScale = localScale;
	}
}
