/*
 * Plays a step sound when a trigger is entered, at most once per half second.
 */
using UnityEngine;

public class FootStep : MonoBehaviour {

	const float minInterval = 0.5f;
	
	float lastStepTime = 0f;
	
	void OnTriggerEnter(Collider col) {
		if(Time.time > lastStepTime + minInterval) {
			SoundManager.PlaySound(SoundManager.SoundEffect.Step);
			lastStepTime = Time.time;
		}
	}

}
