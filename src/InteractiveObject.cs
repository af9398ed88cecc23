/*
 * Stores a color and applies it to the colored model's material whenever it is set.
 */
using UnityEngine;

public class InteractiveObject : MonoBehaviour {
    public GameObject coloredModel;

    private Color _color;
    public Color color {
        get {
            return _color;
        }
        set {
            _color = value;
            coloredModel.renderer.material.color = _color;
        }
    }
}
