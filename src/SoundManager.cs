using UnityEngine;

/// <summary>
/// Plays the short sound effects of the interface and the world on its own audio source.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour {
	public enum SoundEffect
	{
		Click,
		ClickBig,
		Break,
		Step,
		SwordClang,
		PayMoney,
		PayEpic
	}

	private static SoundManager Instance;

	/// <summary>
	/// One clip for each SoundEffect, in the order of the enum. An effect without a clip is silent.
	/// </summary>
	public AudioClip[] clips = new AudioClip[System.Enum.GetValues(typeof(SoundEffect)).Length];

	private AudioSource source;

	void Awake()
	{
		Instance = this;
		source = GetComponent<AudioSource>();
	}

	public static void PlaySound(SoundEffect effect)
	{
		int index = (int)effect;
		if (index < Instance.clips.Length && Instance.clips[index] != null)
			Instance.source.PlayOneShot(Instance.clips[index]);
	}
}
