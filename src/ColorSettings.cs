/*
 * Holds the block color palette and the startup color index.
 */
using UnityEngine;

public class ColorSettings : MonoBehaviour {

	public Color[] blockColors = new Color[8];
    public int selectedColorOnStartup;

}
