/*
 * Keeps one MusicManager alive across scene loads, playing looping music on one AudioSource and
 * one-shot sounds on a second, so sounds never cut off the music.
 */
using UnityEngine;

// Plays the music and the sounds of every scene; it outlives scene changes.
public class MusicManager : MonoBehaviour {

	public static MusicManager Instance { get; private set; }

	public AudioClip MusicBattle;
	public AudioClip MusicPreBattle;
	public float VolumeBattle = 1f;
	public float VolumePreBattle = 1f;

	public AudioSource MusicSource;
	public AudioSource SoundSource;

	void Awake() {
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Calling Play restarts the clip from the beginning, even when the same clip is already
	/// playing.
	/// </summary>
	public void PlayMusic(AudioClip music, float volume) {
		MusicSource.clip = music;
		MusicSource.volume = volume;
		MusicSource.loop = true;
		MusicSource.Play();
	}

	public void PlaySound(AudioClip sound, float volume) {
		SoundSource.PlayOneShot(sound, volume);
	}
}
