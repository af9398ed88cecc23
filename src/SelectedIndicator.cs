/*
 * Spins its object about its own z axis at 25 degrees per second.
 */
using UnityEngine;

public class SelectedIndicator : MonoBehaviour {

	
	void Update() {
		
		transform.Rotate(Vector3.forward * Time.deltaTime * 25);
	}
}
