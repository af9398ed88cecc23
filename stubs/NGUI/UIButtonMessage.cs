// Stand-in for NGUI's UIButtonMessage: on a click (or press/release) sends functionName to target, or to its own object.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease,
	}

	public GameObject target;

	public string functionName;

	public Trigger trigger = Trigger.OnClick;

	private void OnClick()
	{
		if (trigger == Trigger.OnClick) Send();
	}

	private void OnPress(bool isPressed)
	{
		if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send();
	}

	private void Send()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
	}
}
