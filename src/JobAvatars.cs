/*
 * Maps a job's NAME constant to its avatar sprite, loaded from Resources when the class is first
 * used. Pass UntranslatedJobName, not the localized JobName, or the lookup returns null.
 */
using UnityEngine;

public class JobAvatars {

	public static Sprite Brawler = Resources.Load<Sprite>("brawler_avatar");
	public static Sprite Wizard = Resources.Load<Sprite>("wizard_avatar");
	public static Sprite Knight = Resources.Load<Sprite>("knight_avatar");
	public static Sprite Thief = Resources.Load<Sprite>("thief_avatar");

	public static Sprite GetAvatar(string jobName) {
		switch(jobName) {
			case BrawlerJob.NAME:
				return Brawler;
			case WizardJob.NAME:
				return Wizard;
			case KnightJob.NAME:
				return Knight;
			case ThiefJob.NAME:
				return Thief;
			default:
				return null;
		}
	}
}
