// Stand-in for the ParentalLock plugin: whether the parents' lock screen is showing.
public static class ParentalLock
{
	public static bool visible = false;
}
