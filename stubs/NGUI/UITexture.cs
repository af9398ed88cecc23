// Stand-in for NGUI's UITexture: a widget showing its material's texture.
using UnityEngine;

public class UITexture : UIWidget
{
	public Material material;
}
