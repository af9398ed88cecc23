// Stand-in for NGUI's UISprite: a widget naming a sprite of an atlas, with its fill type.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
	}

	public string spriteName;

	private Type mType = Type.Simple;

	public virtual Type type
	{
		get { return mType; }
		set { mType = value; }
	}
}
