using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System;

// Clase modelo de trabajo de un héroe. Clase abstracta.
public abstract class Job {

	/**
	 * Nivel de trabajo máximo.
	 */
	public const int MAX_LEVEL = 20;

	public Job(Champion champion, string jobName) {
		Level = 1;
		Experience = 0;
		Champion = champion;
		JobName = jobName;
		AvailableInBeginning = false;
	}

	public bool AvailableInBeginning { get; protected set; }

	/**
	 * Nivel actual del trabajo.
	 */
	public int Level { get; protected set; }

	/**
	 * Puntos de experiencia actuales del trabajo.
	 */
	public int Experience { get; set; }

	public BasicSkill Basic { get; protected set; }
	public ActionSkill Action { get; protected set; }
	public ReactionSkill Reaction { get; protected set; }

	/**
	 * Bonus de fuerza bruta del trabajo.
	 */
	public float StrengthBonus { get; protected set; }

	/**
	 * Bonus de fuerza mágica del trabajo.
	 */
	public float MagicBonus { get; protected set; }

	/**
	 * Bonus de vida (HP) del trabajo.
	 */
	public int HpBonus { get; protected set; }

	/**
	 * Bonus de velocidad del trabajo.
	 */
	public float SpeedBonus { get; protected set; }

	/**
	 * % Probabilidades de esquivar ataques a distancia del trabajo.
	 */
	public float Evasion { get; protected set; }

	public string UntranslatedJobName { get; protected set; }
	/// <summary>
	/// The getter translates on every read. The setter stores the untranslated key, which saving
	/// and the NAME switches compare against.
	/// </summary>
	public string JobName {
		get {
			return Lean.LeanLocalization.GetTranslationText(UntranslatedJobName);
		}
		protected set {
			UntranslatedJobName = value;
		}
	}


	public Champion Champion { get; private set; }


	/**
	 * Añade experiencia al trabajo. Si consigues subir uno o varios niveles, esto lo hará todo por ti.
	 *
	 * Devuelve el número de niveles de trabajo conseguidos.
	 */
	public int AddExperience(int xpAmount, bool isPlayer = true) {
		// At max level, extra experience is discarded rather than stored.
		if(Level >= MAX_LEVEL) {
			return 0;
		}
		Experience += xpAmount;
		int upCount = 0;
		// Surplus experience carries over, so one large grant can raise several levels. The Level
		// check stops at 20 and leaves the remainder in Experience.
		while(Experience >= ExperienceForNextLevel() && Level < MAX_LEVEL) {
			Experience -= ExperienceForNextLevel();
			LevelUp(isPlayer);
			upCount++;
		}
		return upCount;
	}

	/**
	 * Experiencia necesaria para el siguiente nivel del trabajo.
	 */
	public int ExperienceForNextLevel() {
		return ExperienceForLevel(Level + 1);
	}

	/**
	 * Experiencia necesaria para un determinado nivel del trabajo.
	 */
	public static int ExperienceForLevel(int targetLevel) {
		// The cost is per level, not cumulative. Level 2 needs (int)(131 + 50) = 181, and level 3
		// needs (int)(171.61 + 100) = 271.
		return (int) (100 * Math.Pow(1.31, targetLevel - 1) + 50 * (targetLevel - 1));
	}

	/**
	 * Subir de nivel el trabajo gratis (para IA)
	 */
	public void LevelUpAI() {
		// This grants exactly one level's worth of experience, and false suppresses achievements
		// for AI.
		AddExperience(ExperienceForNextLevel(), false);
	}

	/**
	 * Subida de nivel del trabajo.
	 */
	protected virtual void LevelUp(bool earnAchievements = true) {
		// Level is incremented before Champion is notified. Subclasses add their bonuses only
		// after this returns, so OnJobLevelUp sees the new level but the old bonuses.
		Level++;
		if(Level >= MAX_LEVEL && earnAchievements) {
			GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_MASTER_HERO);
		}
		Champion.OnJobLevelUp(Level);
	}

	/**
	 * Check if a basic skill is evaded.
	 */
	public bool Evaded(BasicSkill skill) {
		// Only single-target ranged basic skills can be evaded. With Evasion 0.05 about 5% of them
		// miss, and Evasion 0 never evades.
		return skill.Range == SkillRange.RangeSingleEnemy && UnityEngine.Random.Range (0.0f, 1.0f) < Evasion;
	}

	public static List<Job> AvailableJobList(Champion c) {
		return new List<Job>() {
			new BrawlerJob(c),
			new WizardJob(c),
			new KnightJob(c),
			new ThiefJob(c)
		};
	}

	public static Job FromNetwork(JSONNode json, Champion champion) {
		Job job;

		switch((string) json["jobName"]) {
			case BrawlerJob.NAME:
				job = new BrawlerJob(champion);
				break;
			case WizardJob.NAME:
				job = new WizardJob(champion);
				break;
			case KnightJob.NAME:
				job = new KnightJob(champion);
				break;
			case ThiefJob.NAME:
				job = new ThiefJob(champion);
				break;
			default:
				throw new ArgumentException("Unknown job name: " + (string) json["jobName"]);
		}

		// Network copies take the stats as sent, without replaying LevelUp.
		job.Level = json["level"].AsInt;
		job.Experience = json["xp"].AsInt;
		job.StrengthBonus = json["strengthBonus"].AsFloat;
		job.MagicBonus = json["magicBonus"].AsFloat;
		job.HpBonus = json["hpBonus"].AsInt;
		job.SpeedBonus = json["speedBonus"].AsFloat;
		job.Evasion = json["evasion"].AsFloat;
		job.Basic = CreateSkill<BasicSkill>(json["basic"]);

		string actionName = json["action"];
		if(actionName != null) {
			job.Action = CreateSkill<ActionSkill>(actionName);
		}

		string reactionName = json["reaction"];
		if(reactionName != null) {
			job.Reaction = CreateSkill<ReactionSkill>(reactionName);
		}

		return job;
	}

	// crea una habilidad a partir de su nombre de tipo, solo si es del tipo de habilidad esperado
	private static T CreateSkill<T>(string typeName) where T : class {
		// throwOnError is true, so an unknown type name throws. A known type of the wrong kind
		// returns null instead.
		Type type = Type.GetType(typeName, true);
		if(!typeof(T).IsAssignableFrom(type)) {
			return null;
		}
		return Activator.CreateInstance(type) as T;
	}

	// inicializa un trabajo con los datos guardados
	public static Job FromSavedData(JSONNode json, Champion champion) {
		Job job;

		switch((string) json["jobName"]) {
			case BrawlerJob.NAME:
				job = new BrawlerJob(champion);
				break;
			case WizardJob.NAME:
				job = new WizardJob(champion);
				break;
			case KnightJob.NAME:
				job = new KnightJob(champion);
				break;
			case ThiefJob.NAME:
				job = new ThiefJob(champion);
				break;
			default:
				throw new ArgumentException("Unknown job name: " + (string) json["jobName"]);
		}
		// Saved bonuses are ignored here. Stats and skills are rebuilt by replaying LevelUp from
		// level 1 without achievements, and Champion is notified at each step.
		int oldLevel = json["level"].AsInt;
		for(int level = 1; level < oldLevel; level++) {
			job.LevelUp(earnAchievements: false);
		}
		job.Experience = json["xp"].AsInt;

		return job;
	}
	
	public JSONNode ToSavedData() {
		JSONClass json = new JSONClass();
		json["jobName"] = UntranslatedJobName;
		json["level"].AsInt = Level;
		json["xp"].AsInt = Experience;
		json["strengthBonus"].AsFloat = StrengthBonus;
		json["magicBonus"].AsFloat = MagicBonus;
		json["hpBonus"].AsInt = HpBonus;
		json["speedBonus"].AsFloat = SpeedBonus;
		json["evasion"].AsFloat = Evasion;
		// Basic must be set, and every job constructor assigns one. Only the type's short name is
		// stored.
		json["basic"] = Basic.GetType().Name;
		if(Action != null) {
			json["action"] = Action.GetType().Name;
		}
		if(Reaction != null) {
			json["reaction"] = Reaction.GetType().Name;
		}
		return json;
	}

	public bool IsBasic() {
		// Of the four listed jobs, only Thief is left out.
		return this is BrawlerJob || this is KnightJob || this is WizardJob;
	}

	public abstract bool isPhysical();
}
