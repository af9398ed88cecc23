// Stand-in for NGUI's UIWidget: the base of drawn UI elements (scale-sized, as NGUI 2 was); nothing is drawn here.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public void MarkAsChanged()
	{
	}

	// Snaps position and scale to whole pixels.
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Max(1f, Mathf.Round(scale.x));
		scale.y = Mathf.Max(1f, Mathf.Round(scale.y));
		transform.localScale = scale;
	}
}
