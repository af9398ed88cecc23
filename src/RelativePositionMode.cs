/// <summary>
/// Two choices: a position relative to height, or relative to width.
/// </summary>
public enum RelativePositionMode
{
	RelativeToHeight,
	RelativeToWidth
}
