using UnityEngine;

/// <summary>
/// The music of the scene, and the clips for the end of a fight.
/// </summary>
[RequireComponent (typeof (AudioSource))]
public class AmbientMusic : MonoBehaviour {
	public static AmbientMusic Instance;

	public AudioClip funeralMusic;
	public AudioClip combatOutroWin;

	private AudioSource source;

	private void Awake () {
		Instance = this;
		source = GetComponent<AudioSource> ();
	}

	private void OnDestroy () {
		if (Instance == this) {
			Instance = null;
		}
	}

	public void PlayMusic (AudioClip clip) {
		source.Stop ();
		source.clip = clip;
		if (clip) {
			source.Play ();
		}
	}
}
