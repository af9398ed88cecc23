using UnityEngine;

/// <summary>
/// Paint touchdown effect: a splash, and drops that play only for touchdowns on the ground.
/// </summary>
public class PaintSplatter : MonoBehaviour
{
	public ParticleSystem splash;
	public ParticleSystem drops;

	public void SetColor(Color color)
	{
		splash.renderer.material.color = color;
		drops.renderer.material.color = color;
	}

	public void PlayParticles(bool both)
	{
		splash.Play();
		if (both)
		{
			drops.Play();
		}
	}
}
