/*
 * Deletes in two steps. Each click raises state: the first click hides the normal sprite, and the
 * second asks the parent level button to delete itself.
 */
using UnityEngine;

public class GridDeleteButton : MonoBehaviour {

	public GameObject normalSprite;
	public GameObject deleteSprite;
	
	private int _state;
	public int state {
		get {
			return _state;
		}
		set {
			_state = value;
			UpdateState();
		}
	}
	
	public LevelButton parentButton;
	
	void UpdateState() {
		if(state == 0)
		{
			normalSprite.SetActive(true);
		}
		else if(_state == 1)
		{
			normalSprite.SetActive(false);
		}
		else if(state == 2)
		{
			parentButton.DeleteMe();
		}
	}
	
	void OnClick() {
		state += 1;
	}
}
