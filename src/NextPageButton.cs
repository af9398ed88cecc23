/*
 * Turns a click into a grid page change, with the direction set by nextPage.
 */
using UnityEngine;

public class NextPageButton : MonoBehaviour {
	public bool nextPage;
	public GridManager grid;

	void OnClick() {
		grid.ChangePage(nextPage);
	}
}
