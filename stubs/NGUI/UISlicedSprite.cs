// Stand-in for NGUI's UISlicedSprite: a sprite fixed to the Sliced type.
using UnityEngine;

public class UISlicedSprite : UISprite
{
	public override Type type
	{
		get { return Type.Sliced; }
	}
}
