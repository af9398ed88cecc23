/*
 * Plain record that pairs an index with a file name and has no behaviour.
 */
using UnityEngine;

public class GridFileInfo {

	public int index;
	public string fileName;
}
