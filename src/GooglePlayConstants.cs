/*
 * Sends achievement progress and leaderboard scores to the social platform and to Google Play
 * Games. Every public method returns at once in debug builds, so those builds report nothing.
 * Achievement calls share one callback that only logs failures. Two of the leaderboard reports
 * chain a second asynchronous load, which can unlock a further achievement once a score threshold
 * is met.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using UnityEngine.SocialPlatforms.Impl;


public class GooglePlayConstants {

	/// <summary>
	/// These achievement ids are public static and not readonly, so any code may reassign them. The
	/// job classes pass ACH_UNLOCKING_THE_SYSTEM to IncrementAchievement.
	/// </summary>
	public static string ACH_BATTLE_STARTED = "YOUR_ACH_BATTLE_STARTED_ID";
	public static string ACH_UNLOCKING_THE_SYSTEM = "YOUR_ACH_UNLOCKING_THE_SYSTEM_ID";
	public static string ACH_POWER_OF_NATURE = "YOUR_ACH_POWER_OF_NATURE_ID";
	public static string ACH_WELCOME = "YOUR_ACH_WELCOME_ID";
	public static string ACH_GAINING_EXPERIENCE = "YOUR_ACH_GAINING_EXPERIENCE_ID";
	public static string ACH_HERO = "YOUR_ACH_HERO_ID";
	public static string ACH_BRAVE = "YOUR_ACH_BRAVE_ID";
	public static string ACH_PROUD_OF_DEATH = "YOUR_ACH_PROUD_OF_DEATH_ID";
	public static string ACH_METEOR = "YOUR_ACH_METEOR_ID";
	public static string ACH_MILLIONAIRE = "YOUR_ACH_MILLIONAIRE_ID";
	public static string ACH_MASTER_HERO = "YOUR_ACH_MASTER_HERO_ID";
	public static string ACH_CHAMPIONS_DISEMPOWERED = "YOUR_ACH_CHAMPIONS_DISEMPOWERED_ID";
	public static string ACH_HONOR = "YOUR_ACH_HONOR_ID";
	public static string ACH_SINGLE_KO = "YOUR_ACH_SINGLE_KO_ID";
	public static string ACH_MOCKER = "YOUR_ACH_MOCKER_ID";
	public static string ACH_CROWDED_FIELD = "YOUR_ACH_CROWDED_FIELD_ID";
	public static string ACH_DRAGONS_CALL = "YOUR_ACH_DRAGONS_CALL_ID";
	public static string ACH_REGENERATE = "YOUR_ACH_REGENERATE_ID";
	public static string ACH_NO_REST_FOR_THE_WICKED = "YOUR_ACH_NO_REST_FOR_THE_WICKED_ID";
	public static string ACH_DOUBLE_KO = "YOUR_ACH_DOUBLE_KO_ID";
	public static string ACH_MULTI_KILL = "YOUR_ACH_MULTI_KILL_ID";
	public static string ACH_MASTER_ALLIANCE = "YOUR_ACH_MASTER_ALLIANCE_ID";
	public static string ACH_BILLIONAIRE = "YOUR_ACH_BILLIONAIRE_ID";
	public static string ACH_THE_RICHEST = "YOUR_ACH_THE_RICHEST_ID";
	public static string ACH_MUSIC_AWARD = "YOUR_ACH_MUSIC_AWARD_ID";
	public static string ACH_NATURE_CONTROLER = "YOUR_ACH_NATURE_CONTROLER_ID";
	public static string ACH_FIRE_DEATH = "YOUR_ACH_FIRE_DEATH_ID";
	public static string ACH_BRAWLER_POWER = "YOUR_ACH_BRAWLER_POWER_ID";
	public static string ACH_COMING_OUT_ON_TOP = "YOUR_ACH_COMING_OUT_ON_TOP_ID";
	public static string ACH_THE_SPECIALIST = "YOUR_ACH_THE_SPECIALIST_ID";
	public static string ACH_DIVERSITY = "YOUR_ACH_DIVERSITY_ID";
	public static string ACH_NEW_ARMY = "YOUR_ACH_NEW_ARMY_ID";
	public static string ACH_SHIELD_BASHER = "YOUR_ACH_SHIELD_BASHER_ID";
	public static string ACH_FLAWLESS_VICTORY = "YOUR_ACH_FLAWLESS_VICTORY_ID";
	public static string ACH_EMPTY_POCKET = "YOUR_ACH_EMPTY_POCKET_ID";

	/// <summary>
	/// Leaderboard ids used by the three Ranking methods, both for reporting a score and for
	/// reloading the board.
	/// </summary>
	public static string LEAD_CASH = "YOUR_LEAD_CASH_ID";
	public static string LEAD_VICTORIES = "YOUR_LEAD_VICTORIES_ID";
	public static string LEAD_SOLO_VICTORIES = "YOUR_LEAD_SOLO_VICTORIES_ID";

	public static void UnlockAchievement(string whichAchievement) {
		if (Debug.isDebugBuild) {
			return;
		}
		// Reporting 100 percent progress unlocks the achievement in a single call instead of
		// stepping it.
		Social.ReportProgress(whichAchievement, 100.0f, AchievementCallback);
	}

	public static void IncrementAchievement(string whichAchievement, int howManySteps) {
		if(Debug.isDebugBuild) {
			return;
		}
		// Adds howManySteps through PlayGamesPlatform.Instance rather than the generic Social API;
		// the job classes call it with 1 at each skill unlock.
		PlayGamesPlatform.Instance.IncrementAchievement(whichAchievement, howManySteps, AchievementCallback);
	}

	/// <summary>
	/// A failure is only logged and nothing retries, so a report that fails here is not sent again
	/// by this code.
	/// </summary>
	private static void AchievementCallback(bool success) {
		if(!success) {
			Debug.Log("Failure attaining achievement");
		}
	}

	public static void RankingCash(int cash) {
		if(Debug.isDebugBuild) {
			return;
		}
		// The callback runs asynchronously, so the threshold check and leaderboard load happen
		// only after the score report has succeeded.
		Social.ReportScore(cash, LEAD_CASH, (bool success) => {
			if(!success) {
				Debug.Log("Failure updating ranking");
				return;
			}

			// Comprobar si se ha llegado al tope del leaderboard
			if(cash >= 5000) {
				// With cash 4999 no load happens. With 5000 the board is loaded, and
				// ACH_THE_RICHEST unlocks only if the local user's id appears among the returned
				// scores.
				ILeaderboard lb = PlayGamesPlatform.Instance.CreateLeaderboard();
				lb.id = LEAD_CASH;
				lb.LoadScores(ok => {
					if (ok) {
						if(Array.Exists<IScore>(lb.scores, score => score.userID.Equals(Social.localUser.id))) { // Ya lo he estado, así que consigo el achievement
							UnlockAchievement(ACH_THE_RICHEST);
						}
					}
					else {
						Debug.Log("Error retrieving leaderboard");
					}
				});
			}
		});
	}

	public static void RankingVictories(int victories) {
		if(Debug.isDebugBuild) {
			return;
		}
		// Same flow as RankingCash, with a threshold of 40 victories and ACH_THE_SPECIALIST as the
		// reward.
		Social.ReportScore(victories, LEAD_VICTORIES, (bool success) => {
			if(!success) {
				Debug.Log("Failure updating ranking");
				return;
			}

			// Comprobar si se ha llegado al tope del leaderboard
			if(victories >= 40) {
				ILeaderboard lb = PlayGamesPlatform.Instance.CreateLeaderboard();
				lb.id = LEAD_VICTORIES;
				lb.LoadScores(ok => {
					if (ok) {
						if(Array.Exists<IScore>(lb.scores, score => score.userID.Equals(Social.localUser.id))) { // Ya lo he estado, así que consigo el achievement
							UnlockAchievement(ACH_THE_SPECIALIST);
						}
					}
					else {
						Debug.Log("Error retrieving leaderboard");
					}
				});
			}
		});
	}

	public static void RankingSoloVictories(int victories) {
		if(Debug.isDebugBuild) {
			return;
		}
		// Only reports the score; there is no threshold and no follow-up achievement.
		Social.ReportScore(victories, LEAD_SOLO_VICTORIES, (bool success) => {
			if(!success) {
				Debug.Log("Failure updating ranking");
				return;
			}
		});
	}
}
