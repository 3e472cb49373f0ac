/*
 * Builds each scene's object tree in code inside an Engine.LoadScene callback. It adds the
 * components the game scripts expect, assigns their fields, and turns reusable pieces such as
 * cells, chips, tiles and effects into prefabs through Engine.Prefab. Program sets the timing
 * fields before calling Battle, which copies them into the battle controller and the result screen
 * as the scene loads. Solo and two-device battles share one tree and differ only in the scene and
 * battle controller types, whose fields Set fills by name. Heroes and Credits return the component
 * Program drives afterwards.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Lean;

/// <summary>
/// The objects and components each scene holds, as the engine would load them. Art and sound are
/// blank placeholders.
/// </summary>
public static class Scenes {
	// The scene's timings, in seconds.
	public static int TimeForReordering = 5;
	public static int TimeForRegularTurn = 8;
	public static int TimeForTimedOutTurn = 4;
	/// <summary>
	/// Copied into the result screen by BattleResult each time a battle scene is built.
	/// </summary>
	public static float TimeForShowResult = 0.5f, TimeForStartingLevelUp = 1f, TimeForShowingEachChampion = 1f, TimeForEndingGame = 1f;

	private static GameObject Make(string name, Transform parent, params Type[] components) {
		GameObject go = new GameObject(name, components);
		// SetParent with false keeps local values, so positions set after this are relative to the
		// parent.
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	private static T Blank<T>(string name) where T : UnityEngine.Object, new() {
		// Art and sound are loaded by name from Resources.
		return Resources.Load<T>(name);
	}

	private static GameObject Effect(string name) {
		// An effect is an empty object made into a prefab.
		return Engine.Prefab(Make(name, null));
	}

	private static TextMesh TextPrefab(string name) {
		return Engine.Prefab(Make(name, null, typeof(TextMesh)).GetComponent<TextMesh>());
	}

	/// <summary>What outlives every scene: music, the player and the room, analytics.</summary>
	public static void Persistent() {
		Engine.LoadScene(() => {
			GameObject music = Make("MusicManager", null, typeof(AudioSource));
			MusicManager musicManager = music.AddComponent<MusicManager>();
			musicManager.MusicSource = music.GetComponent<AudioSource>();
			musicManager.SoundSource = Make("Sounds", music.transform, typeof(AudioSource)).GetComponent<AudioSource>();
			musicManager.MusicBattle = Blank<AudioClip>("music_battle");
			musicManager.MusicPreBattle = Blank<AudioClip>("music_prebattle");
			// MatchManager keeps itself across scenes in its own Awake; the analytics object is
			// kept with DontDestroyOnLoad here.
			Make("MatchManager", null, typeof(MatchManager));
			GameObject analytics = Make("GAv4", null, typeof(GoogleAnalyticsV4));
			UnityEngine.Object.DontDestroyOnLoad(analytics);
		});
	}

	private static Camera MainCamera() {
		GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(CameraShake), typeof(Animator));
		// Tagged MainCamera so Camera.main finds it. It sits at z -10 and faces positive z, toward
		// the board.
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		// An EventSystem lets UI elements receive input.
		Make("EventSystem", null, typeof(EventSystem));
		return camera.GetComponent<Camera>();
	}

	/// <summary>A battle scene; solo holds the solo controllers in place of the two-device ones.</summary>
	public static void Battle(bool solo) {
		// Gravity points along positive z, away from the camera and toward the ground at z 0.5.
		// Projectiles that use gravity therefore drop onto the board. This setting is global and
		// is set again before each battle load.
		Physics.gravity = new Vector3(0, 0, 9.81f);
		Engine.LoadScene(() => {
			Camera camera = MainCamera();
			GameObject sceneRoot = Make("SceneObjects", null);
			GameObject ground = Make("Ground", sceneRoot.transform, typeof(BoxCollider));
			// Layer 2 is Unity's Ignore Raycast layer, so rays cast for touches pass through the
			// ground to the pieces and cells.
			ground.layer = 2;
			ground.transform.position = new Vector3(0, 0, 0.5f);
			ground.GetComponent<BoxCollider>().size = new Vector3(100, 100, 1);

			Transform playerTeam = Make("PlayerTeam", null).transform;
			// The teams stand mirrored about the middle: the player below at y -1.5, the enemy
			// above at y 1.5.
			playerTeam.position = new Vector3(-2.3f, -1.5f, 0);
			Transform enemyTeam = Make("EnemyTeam", null).transform;
			enemyTeam.position = new Vector3(-2.3f, 1.5f, 0);

			GameObject cellPrefab = Make("GridCell", null, typeof(GridCellController), typeof(Animator));
			cellPrefab.tag = "Grid";
			cellPrefab.transform.localPosition = new Vector3(0, 0, 0.1f);
			cellPrefab.GetComponent<BoxCollider>().size = new Vector3(1.1f, 1.1f, 0.2f);
			cellPrefab.GetComponent<GridCellController>().GridCellAnimator = cellPrefab.GetComponent<Animator>();
			// The grid hangs under the player team, so its cells are placed on the player's side.
			GridController grid = Make("Grid", playerTeam, typeof(GridController)).GetComponent<GridController>();
			grid.GridCellPrefab = Engine.Prefab(cellPrefab);

			GameObject topText = Make("TopText", null, typeof(Text));
			GameObject skipButton = Make("SkipTurnButton", null);
			skipButton.SetActive(false);

			TimerController timer = Make("BattleTimer", null, typeof(Animator), typeof(TimerController)).GetComponent<TimerController>();
			timer.Timer = Make("TimerFill", timer.transform, typeof(Image)).GetComponent<Image>();

			SkillsController skills = Make("Skills", null, typeof(SkillsController)).GetComponent<SkillsController>();
			GameObject scroller = Make("SkillPage", skills.transform, typeof(RectTransform), typeof(SkillPageScroller));
			skills.SkillsParent = Make("SkillRow", scroller.transform, typeof(RectTransform), typeof(HorizontalLayoutGroup)).transform;
			skills.ChampionImage = Make("ChampionImage", skills.transform, typeof(Image)).GetComponent<Image>();
			GameObject tile = Make("SkillTile", null, typeof(RectTransform), typeof(SkillTileController), typeof(Animator), typeof(LayoutElement));
			SkillTileController tileController = tile.GetComponent<SkillTileController>();
			tileController.Animator = tile.GetComponent<Animator>();
			tileController.SkillName = Make("Name", tile.transform, typeof(Text)).GetComponent<Text>();
			tileController.SkillDescription = Make("Description", tile.transform, typeof(Text)).GetComponent<Text>();
			skills.SkillPrefab = Engine.Prefab(tile);

			GameObject buttonTarget = Make("ButtonTarget", null, typeof(Animator), typeof(ButtonTargetController));
			ButtonTargetController buttonTargetController = buttonTarget.GetComponent<ButtonTargetController>();
			// The animator whose show flag Hand polls before tapping for Try harder sits on the
			// child Button, not on the ButtonTarget object itself.
			buttonTargetController.ButtonTargetAnimator = Make("Button", buttonTarget.transform, typeof(Animator)).GetComponent<Animator>();
			buttonTargetController.FloatingTextPrefab = TextPrefab("TapText").gameObject;

			BattleResultController result = BattleResult();
			GameObject championPrefab = Champion();
			GameObject phrase = FloatingPhrase("FloatingPhrase", typeof(MugDisplayController));
			MugDisplayController mug = phrase.GetComponent<MugDisplayController>();
			// GetChild(0) and GetChild(1) rely on FloatingPhrase creating Title before Amount.
			mug.title = phrase.transform.GetChild(0).GetComponent<LeanLocalizedTextMesh>();
			mug.amount = phrase.transform.GetChild(1).GetComponent<TextMesh>();

			GameObject exitPopup = Make("ConfirmExitPopup", null);
			exitPopup.SetActive(false);
			GameObject[] ends = { Make("VictoryEffect", null), Make("DefeatEffect", null), Make("EndTerrain", null) };
			foreach (GameObject end in ends) {
				end.SetActive(false);
			}

			// The scene controller sits on the camera, so its SceneAnimator is the camera's
			// Animator. That is the one whose action flag Hand waits on before acting.
			MonoBehaviour sceneController = (MonoBehaviour)camera.gameObject.AddComponent(solo ? typeof(SoloBattleSceneController) : typeof(BattleSceneController));
			// Pairs of field name and value; the solo and two-device controller types share these
			// names.
			Set(sceneController, "SceneObjectsRoot", sceneRoot, "ConfirmExitPopup", exitPopup, "SceneAnimator", camera.GetComponent<Animator>(),
				"ButtonTargetController", buttonTargetController, "BattleResultController", result, "VictoryEffect", ends[0], "DefeatEffect", ends[1],
				"EndTerrain", ends[2], "SkipTurnButton", skipButton, "TopText", topText, "ThrowStoneProjectilePrefab", Projectile("ThrowStone", true),
				"MagicBoltProjectilePrefab", Projectile("MagicBolt", false), "MeteorPrefab", Projectile("Meteor", true), "FirePrefab", Effect("Fire"),
				"WaterPrefab", Effect("Water"), "ThunderPrefab", Effect("Thunder"), "WindPrefab", Effect("Wind"), "FloatingPhrasePrefab", phrase);

			// GetComponent<MonoBehaviour> finds the controller because it is the only script added
			// to this object.
			MonoBehaviour battle = (MonoBehaviour)Make("BattleController", null, solo ? typeof(SoloBattleController) : typeof(BattleController)).GetComponent<MonoBehaviour>();
			// The timings are read from the static fields when the scene loads, so Program must
			// set them before calling Battle.
			Set(battle, "PlayerTeamPosition", playerTeam, "EnemyTeamPosition", enemyTeam, "ChampionPrefab", championPrefab, "TopText", topText.GetComponent<Text>(),
				"SkipTurnButton", skipButton, "Grid", grid, "BattleTimer", timer, "TimeForReordering", TimeForReordering, "TimeForRegularTurn", TimeForRegularTurn,
				"TimeForTimedOutTurn", TimeForTimedOutTurn, "SceneController", sceneController, "SkillsController", skills);
		});
	}

	/// <summary>Fills the named fields, as the scene file would: solo and two-device controllers have the same fields.</summary>
	private static void Set(object target, params object[] namesAndValues) {
		// Walks the array in name and value pairs. GetField returns null for a name the type lacks
		// as a public field, which makes this line throw. SetValue throws when the value does not
		// fit the field's type.
		for (int i = 0; i < namesAndValues.Length; i += 2) {
			target.GetType().GetField((string)namesAndValues[i]).SetValue(target, namesAndValues[i + 1]);
		}
	}

	private static GameObject Projectile(string name, bool gravity) {
		GameObject projectile = Make(name, null, typeof(Rigidbody), typeof(SphereCollider), typeof(ProjectileScript));
		projectile.GetComponent<SphereCollider>().radius = 0.2f;
		// ThrowStone and Meteor fall under the z gravity set in Battle; MagicBolt flies without
		// it.
		projectile.GetComponent<Rigidbody>().useGravity = gravity;
		return Engine.Prefab(projectile);
	}

	private static GameObject FloatingPhrase(string name, Type controller) {
		GameObject phrase = Make(name, null, controller);
		// Title is child 0 and Amount child 1; callers read them by those indices.
		Make("Title", phrase.transform, typeof(TextMesh), typeof(LeanLocalizedTextMesh));
		Make("Amount", phrase.transform, typeof(TextMesh));
		return Engine.Prefab(phrase);
	}

	private static BattleResultController BattleResult() {
		GameObject screen = Make("BattleResult", null, typeof(Animator), typeof(BattleResultController));
		Make("ResultText", screen.transform, typeof(TextMesh));
		BattleResultController result = screen.GetComponent<BattleResultController>();
		result.TimeForShowResult = TimeForShowResult;
		result.TimeForStartingLevelUp = TimeForStartingLevelUp;
		result.TimeForShowingEachChampion = TimeForShowingEachChampion;
		result.TimeForEndingGame = TimeForEndingGame;
		// The level-up chip gets a TextHolder child, like the chip on the board.
		GameObject chip = Make("LevelUpChampion", null, typeof(Animator), typeof(ChipController), typeof(Renderer));
		chip.GetComponent<ChipController>().TextHolder = Make("TextHolder", chip.transform).transform;
		result.LevelUpChampionPrefab = Engine.Prefab(chip);
		result.ChampionStopPoint = Make("ChampionStopPoint", screen.transform).transform;
		result.FloatingTextPrefab = TextPrefab("LevelUpText");
		result.YouWinAudio = Make("YouWinAudio", screen.transform);
		result.YouLoseAudio = Make("YouLoseAudio", screen.transform);
		result.YouWinAudio.SetActive(false);
		result.YouLoseAudio.SetActive(false);
		result.LevelUpSFX = Make("LevelUpSFX", screen.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		// The whole result screen starts inactive, as do its win and lose audio objects.
		screen.SetActive(false);
		return result;
	}

	/// <summary>The champion's piece: a chip that can be dragged, its bars and texts, its death and reaction effects.</summary>
	private static GameObject Champion() {
		GameObject root = Make("Champion", null, typeof(Animator), typeof(ChampionController));
		// Every champion piece, of either team, carries the Player tag.
		root.tag = "Player";
		ChampionController champion = root.GetComponent<ChampionController>();
		GameObject chip = Make("Chip", root.transform, typeof(ChipController), typeof(BoxCollider), typeof(Rigidbody), typeof(Renderer));
		// The chip sits half a unit in front of the piece, toward the camera.
		chip.transform.localPosition = new Vector3(0, 0, -0.5f);
		chip.GetComponent<ChipController>().TextHolder = Make("TextHolder", chip.transform).transform;
		champion.Chip = chip;
		champion.HealthBar = Make("HealthBar", root.transform, typeof(Image)).GetComponent<Image>();
		champion.TurnBar = Make("TurnBar", root.transform, typeof(Image)).GetComponent<Image>();
		champion.TextController = Make("Texts", root.transform, typeof(ChampionTextController)).GetComponent<ChampionTextController>();
		champion.TextController.TextPrefab = TextPrefab("ChampionText").gameObject;
		champion.ParryReactionPrefab = Effect("ParryReaction");
		champion.DieEffects = Make("DieEffects", root.transform);
		champion.AudioScream = Make("AudioScream", root.transform, typeof(AudioSource), typeof(DeathSoundController));
		champion.AudioExplosion = Make("AudioExplosion", root.transform, typeof(AudioSource));
		// Death and reaction effects start hidden.
		foreach (GameObject effect in new[] { champion.DieEffects, champion.AudioScream, champion.AudioExplosion }) {
			effect.SetActive(false);
		}
		// The bounty uses the same Title and Amount layout as the floating phrase, read by child
		// index.
		GameObject bounty = FloatingPhrase("Bounty", typeof(BountyBattleController));
		BountyBattleController bountyController = bounty.GetComponent<BountyBattleController>();
		bountyController.title = bounty.transform.GetChild(0).GetComponent<LeanLocalizedTextMesh>();
		bountyController.amount = bounty.transform.GetChild(1).GetComponent<TextMesh>();
		champion.BountyPrefab = bounty;
		return Engine.Prefab(root);
	}

	public static HeroRowController Heroes() {
		// The row is assigned inside the callback, so it holds the component only if LoadScene
		// runs the callback before returning.
		HeroRowController row = null;
		Engine.LoadScene(() => {
			MainCamera();
			GameObject go = Make("HeroRow", null, typeof(AudioSource), typeof(HeroRowController));
			row = go.GetComponent<HeroRowController>();
			row.ChampionName = Make("Name", go.transform, typeof(Text)).GetComponent<Text>();
			row.ChampionJob = Make("Job", go.transform, typeof(Text)).GetComponent<Text>();
			row.ChampionLevel = Make("Level", go.transform, typeof(Text)).GetComponent<Text>();
			row.ChampionAvatar = Make("Avatar", go.transform, typeof(Image)).GetComponent<Image>();
		});
		return row;
	}

	public static CreditsScroller Credits() {
		CreditsScroller credits = null;
		Engine.LoadScene(() => {
			MainCamera();
			GameObject go = Make("Credits", null, typeof(RectTransform), typeof(CreditsScroller));
			// Starts 12 units below the centre; Program prints its y as it scrolls.
			go.transform.position = new Vector3(0, -12, 0);
			Make("CreditsText", go.transform, typeof(Text)).GetComponent<Text>().text = "Credits";
			credits = go.GetComponent<CreditsScroller>();
			credits.scrollAmount = 0.1f;
		});
		return credits;
	}
}
