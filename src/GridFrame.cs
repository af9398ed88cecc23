using UnityEngine;

/// <summary>
/// Holds no code of its own.
/// </summary>
public class GridFrame : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
