/*
 * Its Start is empty, so attaching it adds no behaviour.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
	void Start ()
	{

	}
}
