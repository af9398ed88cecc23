/*
 * Paints the block's material in the colour of the active block type. The colour is applied once
 * in Start and again each time World raises changedActiveColor; assigning color updates the
 * material at once.
 */
using UnityEngine;

public class ColoredBlock : MonoBehaviour {

	public GameObject block;
	
	private Color _color;
	public Color color {
		get {
			return _color;
		}
		set {
			_color = value;
			UpdateColor();
		}
	}
	
	void Start() {
		World.Instance.changedActiveColor += HandleChangedActiveColor;
		HandleChangedActiveColor(World.Instance.currentColor);
	}
	
	void HandleChangedActiveColor(int index) {
		color = World.Instance.colorForBlockType(index);
	}
	
	void UpdateColor() {
		block.renderer.material.color = color;
	}
}
