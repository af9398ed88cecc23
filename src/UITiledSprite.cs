using UnityEngine;

/// <summary>
/// Simple script that can be used to create a tiled sprite.
/// </summary>

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
	/// <summary>
	/// Fixed to Tiled; this subclass offers no other type.
	/// </summary>
	public override Type type
	{
		get
		{
			return Type.Tiled;
		}
	}
}
