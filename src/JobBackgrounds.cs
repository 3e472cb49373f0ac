/*
 * Same lookup for background sprites: the keys are untranslated job names, and any other name
 * returns null without a warning.
 */
using UnityEngine;

public class JobBackgrounds {

	public static Sprite Brawler = Resources.Load<Sprite>("brawler_bg");
	public static Sprite Wizard = Resources.Load<Sprite>("wizard_bg");
	public static Sprite Knight = Resources.Load<Sprite>("knight_bg");
	public static Sprite Thief = Resources.Load<Sprite>("thief_bg");

	public static Sprite GetBackground(string jobName) {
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
