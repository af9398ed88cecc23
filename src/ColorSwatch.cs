using UnityEngine;

/// <summary>
/// One colour of the wheel, shown on the swatch's sprite.
/// </summary>
public class ColorSwatch : MonoBehaviour {

	public Color color;
	
	void Start() {
		GetComponent<UISprite>().color = color;
	}
}
