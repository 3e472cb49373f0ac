/*
 * Returns the icon sprite for an untranslated job name; all four icons load from Resources when
 * the class is first used.
 */
using UnityEngine;

public class JobIcons {

	public static Sprite Brawler = Resources.Load<Sprite>("brawler_icon");
	public static Sprite Wizard = Resources.Load<Sprite>("wizard_icon");
	public static Sprite Knight = Resources.Load<Sprite>("knight_icon");
	public static Sprite Thief = Resources.Load<Sprite>("thief_icon");

	public static Sprite GetImage(string jobName) {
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
				// Unlike the avatar and background lookups, an unknown name logs a warning before
				// returning null.
				Debug.LogWarning("Unknown job: " + jobName);
				return null;
		}
	}
}
