/*
 * Jitters the object's local x and y randomly around where it rested when the shake began. The
 * shake lasts intensity times SecondsPerIntensity seconds within intensity times
 * AmplitudePerIntensity; intensity 4 gives 0.4 seconds within 0.2 units.
 */
using System.Collections;
using UnityEngine;

// Shakes the object it sits on; a higher intensity shakes wider and longer.
public class CameraShake : MonoBehaviour {

	public float AmplitudePerIntensity = 0.05f;
	public float SecondsPerIntensity = 0.1f;

	private Coroutine shaking;
	private Vector3 restPosition;

	public void Shake(int intensity) {
		if (shaking != null) {
			StopCoroutine(shaking);
			// A new shake first puts the object back at rest, so its rest position is not taken
			// from a displaced spot.
			transform.localPosition = restPosition;
		}
		shaking = StartCoroutine(ShakeCoroutine(intensity));
	}

	private IEnumerator ShakeCoroutine(int intensity) {
		restPosition = transform.localPosition;
		float amplitude = intensity * AmplitudePerIntensity;
		for (float end = Time.time + intensity * SecondsPerIntensity; Time.time < end; ) {
			transform.localPosition = restPosition + new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), 0);
			yield return null;
		}
		transform.localPosition = restPosition;
		shaking = null;
	}
}
