/*
 * When it starts, plays the death clip matching the job type of the parent champion through this
 * object's AudioSource. Any job without a clip throws.
 */
using UnityEngine;

public class DeathSoundController : MonoBehaviour {

	public AudioClip brawlerDeath;
	public AudioClip knightDeath;
	public AudioClip wizardDeath;
	public AudioClip thiefDeath;
	// Use this for initialization
	void Start () {
		ChampionController parentController = GetComponentInParent<ChampionController>();

		AudioSource source = GetComponent<AudioSource>();
		source.clip = getSoundForChampion(parentController.Champion);
		source.Play();
	}

	AudioClip getSoundForChampion(Champion champion) {
		if (champion.CurrentJob is BrawlerJob) {
			return brawlerDeath;
		} else if (champion.CurrentJob is KnightJob) {
			return knightDeath;
		} else if (champion.CurrentJob is WizardJob) {
			return wizardDeath;
		} else if (champion.CurrentJob is ThiefJob) {
			return thiefDeath;
		} else {
			throw new UnityException("No sound for job " + champion.CurrentJob.JobName);
		}
	}
}
