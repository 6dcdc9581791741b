/*
 * Pushes this object's local position toward an accumulated shake offset each frame, then clears
 * the offset so the object eases back toward its local origin.
 */
using UnityEngine;
using Rewired;

public class ScreenShake : MonoBehaviour {
	Vector3 currentForce;
	float shakeTime;

	public void ShakeScreen(Vector3 forceAmount) {
		currentForce += forceAmount;
	}

	public void ShakeScreenRandom(float forceAmount) {
		// Range returns 0 to 99, so a roll of 0 adds no force.
		int r = Random.Range(0, 100);
		if (r > 75) currentForce = currentForce + new Vector3(forceAmount, 0, 0);
		else if (r > 50) currentForce = currentForce + new Vector3(-forceAmount, 0, 0);
		else if (r > 25) currentForce = currentForce + new Vector3(0, forceAmount, 0);
		else if (r > 0) currentForce = currentForce + new Vector3(0, -forceAmount, 0);
	}

	// Update is called once per frame
	void Update()
	{
		transform.localPosition = Vector3.Lerp(transform.localPosition, currentForce, shakeTime);

		// Once past 0.2, the force is zeroed and shakeTime hovers near 0.2.
		if (shakeTime <= 0.2f) {
			shakeTime += Time.deltaTime;
		} else {
			shakeTime -= Time.deltaTime;
			currentForce = Vector3.zero;
		}

		shakeTime = Mathf.Clamp(shakeTime, 0f, 1f);
	}
}
