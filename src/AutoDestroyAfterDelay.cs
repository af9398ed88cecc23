/*
 * Destroys its own GameObject delay seconds after Start, using a coroutine that waits in scaled
 * game time.
 */
using System;
using System.Collections;
using UnityEngine;

public class AutoDestroyAfterDelay : MonoBehaviour
{
	public float delay = 2f;

	private void Start()
	{
		base.StartCoroutine(this.DestroyMe());
	}

	private IEnumerator DestroyMe()
	{
		yield return new WaitForSeconds(this.delay);
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
