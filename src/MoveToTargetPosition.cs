/*
 * Eases the object toward a target each frame and flags it as still when it is within half a unit
 * of the target, or when there is no target.
 */
using UnityEngine;

public class MoveToTargetPosition : MonoBehaviour
{
	
	public GameObject target;
	public bool isKindOfStill;

	private void LateUpdate()
	{
		if (this.target != null)
		{
			// Each frame covers a fraction smoothDeltaTime × 3 of the remaining gap, about 5% per
			// frame at 60 fps.
			base.transform.position = Vector3.Lerp(base.transform.position, this.target.transform.position, Time.smoothDeltaTime * 3f);
			if (Vector3.Distance(base.transform.position, this.target.transform.position) <= 0.5f)
			{
				this.isKindOfStill = true;
			}
			else
			{
				this.isKindOfStill = false;
			}
		}
		else
		{
			this.isKindOfStill = true;
		}
	}
}
