/*
 * Jitters this object's local position around the spot saved in Awake for duration seconds, then
 * puts it back there.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public float duration = 0.5f;
    public float magnitude = 0.6f;

    private Vector3 originalPosition;

    void Awake()
    {
        // Save the local position relative to parent if needed
        originalPosition = transform.localPosition;
    }

    public void Shake()
    {
        // Stopping any running shake first keeps two coroutines from writing the position at once,
        // so each call restarts the full duration.
        StopAllCoroutines();
        StartCoroutine(ShakeCoroutine());
    }

    System.Collections.IEnumerator ShakeCoroutine()
    {
        float elapsed = 0f;

        while (elapsed < duration)
        {
            // Each axis gets an offset of up to ±0.2 × magnitude, so with 0.6 that is ±0.12.
            float x = Random.Range(-0.2f, 0.2f) * magnitude;
            float y = Random.Range(-0.2f, 0.2f) * magnitude;

            transform.localPosition = originalPosition + new Vector3(x, y, 0);

            elapsed += Time.deltaTime;
            yield return null;
        }

        transform.localPosition = originalPosition; // reset after shake
    }
}
