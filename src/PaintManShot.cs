/*
 * Flies a paint shot along an arc and paints where it lands. StartShot sets three arc points, and
 * the shot coroutine moves the object through them each frame. On landing it spawns splash
 * particles in the shot color, paints the world with the block color, plays a splash sound and
 * destroys itself five seconds later.
 */
using UnityEngine;
using System.Collections;

public class PaintManShot : MonoBehaviour {

    /// <summary>
    /// Height the arc reaches above the source-target midpoint at its halfway point, shared by
    /// every shot.
    /// </summary>
    public static float shotHeight = 8f;
    private Vector3[] points = new Vector3[3];

    /// <summary>
    /// Three-point Lagrange interpolation through knots 0, 0.5 and 1, so the path passes exactly
    /// through the source, the raised midpoint and the target.
    /// </summary>
    public static Vector3 LagrangeStep(float t, Vector3[] pts) {
        float[] knots = new float[3] { 0f, 0.5f, 1f };
        // Only the first three weights are used and they always add up to 1; e.g. t 0.25 gives
        // weights 0.375, 0.75 and -0.125.
        float[] weights = new float[4] { 0f, 0f, 0f, 0f };
        for (int n = 0; n < 3; n++) {
            float weight = 1f;

            for (int m = 0; m < 3; m++) {
                if (n != m) {
                    weight = (weight * (t - knots[m])) / (knots[n] - knots[m]);
                }
            }
            weights[n] = weight;
        }

        Vector3 point = Vector3.zero;
        for (int n = 0; n < 3; n++) {
            point += pts[n] * weights[n];
        }
        return point;

    }

    public void StartShot(Vector3 sourcePosition, Vector3 targetPosition, Color color, int blockColor) {
        TrailRenderer trailRenderer = gameObject.GetComponent<TrailRenderer>();
        trailRenderer.material.color = color;
        Vector3 middlePosition = (sourcePosition + targetPosition) * 0.5f;
        points[0] = sourcePosition;
        points[1] = middlePosition + Vector3.up * shotHeight;
        points[2] = targetPosition;

        StartCoroutine(shot(targetPosition, color, blockColor));
    }

    private IEnumerator shot(Vector3 targetPosition, Color color, int blockColor) {
        float t = 0f;
        
        // t grows by 1.4 per second, so a shot takes about 0.7 seconds; the position is set before
        // t grows, so the last frame stops just short of the target.
        while (t < 1f) {
            yield return new WaitForEndOfFrame();
            transform.position = LagrangeStep(t, points);
            t += Time.smoothDeltaTime * 1.4f;
        }

        GameObject particle = (GameObject)Instantiate(Resources.Load("Particles/PaintTouchdownParticles", typeof(GameObject)));
        particle.transform.position = targetPosition + Vector3.up*0.001f;
        PaintSplatter splatter = particle.GetComponent<PaintSplatter>();
        splatter.SetColor(color);
        // Both particle sets play only when the landing point is below height 0.5.
        bool playBoth = targetPosition.y < 0.5f;
        splatter.PlayParticles(playBoth);
        // blockColor is shifted up by one to match block types that count from 1.
        World.Instance.paintAtPosition(targetPosition, blockColor + 1);

        // Integer Random.Range excludes its maximum, so this picks paintSplash0 or paintSplash1.
        AudioManager.Play("paintSplash" + Random.Range(0, 2));

        yield return new WaitForSeconds(5f);
        Destroy(gameObject);
    }
}
