using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Enum that represents the possible action results
public enum AttackResult {
	Undefined,
	Evaded,
	Hit,
	Default,
	Reaction,
};

/* Controller for the generic battle scene during tutorial
 * Relays messages sent by the BattleController and
 * shows animations to the user
 */
public class SoloBattleSceneController : MonoBehaviour {

	/// <summary>
	/// Seconds every skill coroutine waits after setting "action" before spawning effects, so
	/// visuals start once the scene has faded in.
	/// </summary>
	private const float FADE_IN_TIME = 0.45f;

	// Objects
	public GameObject SceneObjectsRoot;
	public GameObject ConfirmExitPopup;
	public Animator SceneAnimator;
	public ButtonTargetController ButtonTargetController;
	public BattleResultController BattleResultController;
	public GameObject VictoryEffect;
	public GameObject DefeatEffect;
	public GameObject EndTerrain;
	public GameObject SkipTurnButton;
	public GameObject TopText;

	// Animators
	private Animator originAnimator;
	private Animator targetAnimator;
	private Transform originTransform;
	private Transform targetTransform;

	// Audio
	public AudioClip EvasionAudioClip;
	public AudioClip HitAudioClip;

	// Skill: Magic Bolt
	public GameObject MagicBoltProjectilePrefab;
	private const int PROJECTILE_ANGLE = 60;

	// Skill: Throw stone
	public GameObject ThrowStoneProjectilePrefab;

	// Skill: Magic Blast
	public GameObject FirePrefab;
	public GameObject WaterPrefab;
	public GameObject ThunderPrefab;
	public GameObject WindPrefab;
	public AudioClip FireAudioClip;
	public AudioClip WaterAudioClip;
	public AudioClip ThunderAudioClip;
	public AudioClip WindAudioClip;

	// Skill: Meteor
	public GameObject MeteorPrefab;
	public AudioClip MeteorExplosionClip;

	// Skill: Shield Bash
	public AudioClip ShieldBashClip;

	// Popups
	public AudioClip ShowPopup;
	public AudioClip HidePopup;

	// Skill: Mug
	public AudioClip MugHitClip;
	public AudioClip MoneyClip;
	public AudioClip LaughClip;
	public GameObject FloatingPhrasePrefab;

	// Skill: Quick Hands
	public AudioClip QuickHandsHitClip;
	public AudioClip QuickHandsMoneyClip;
	public AudioClip QuickHandsNoClip;

	// Event raised when a skill is applied to animators
	public event SkillAppliedHandler SkillAppliedEvent;

	// Singleton implementation
	public static SoloBattleSceneController Instance { get; private set; }

	// CameraShaker
	private CameraShake cameraShaker;

	// Manage attack outcome
	[HideInInspector]
	public AttackResult LastPerformedAttack = AttackResult.Undefined;

	// Aux
	private bool battleFinished = false;

	/// <summary>
	/// Battle music starts here and OnDestroy switches back to pre-battle music, so the two must
	/// stay paired.
	/// </summary>
	void Awake () {
		MusicManager.Instance.PlayMusic (MusicManager.Instance.MusicBattle, MusicManager.Instance.VolumeBattle);
		Instance = this;
		// The double-KO count is per battle scene, so it resets each time the scene loads.
		numOhkos = 0;	
	}

	/// <summary>
	/// Clears the singleton so later callers don't reach a destroyed controller; MusicManager is
	/// null-checked because it may already be gone during teardown.
	/// </summary>
	void OnDestroy () {
		Instance = null;
		if (MusicManager.Instance != null)
			MusicManager.Instance.PlayMusic (MusicManager.Instance.MusicPreBattle, MusicManager.Instance.VolumePreBattle);
	}

	void Start () {
		cameraShaker = GetComponent<CameraShake> ();
		if (GoogleAnalyticsV4.instance != null) {
			GoogleAnalyticsV4.instance.LogScreen ("Solo Battle");
		}
	}

	public void StartingReorder() {
		SceneAnimator.SetTrigger ("reorder");
	}
	
	void Update () {
		// Escape ends the battle once it is finished; before that it only toggles the exit
		// confirmation popup.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (battleFinished) {
				SoloBattleController.Instance.Finish ();
			} else {
				ConfirmExitPopup.SetActive (!ConfirmExitPopup.activeSelf);
			}
		}
	}

	// Start an action
	public void StartAction(ActionSkill championAction) {
		SceneAnimator.SetBool ("action", true);
		// Only "Try harder" drives the target buttons; other actions just toggle the animator
		// flag.
		switch (championAction.GetName ()) {
		case "Try harder":
			this.ButtonTargetController.StartAction (championAction as TryHarderAction);
			break;
		}
	}

	// Stop an action
	public void StopAction(ActionSkill championAction) {
		SceneAnimator.SetBool ("action", false);
		switch (championAction.GetName ()) {
		case "Try harder":
			this.ButtonTargetController.StopAction (championAction as TryHarderAction);
			break;
		}
	}

	// Destroy entities in the battleground and show the appropriate battle result
	public void MockBattleEnd(bool victory) {
		// Empty level-up map, so the result screen lists no leveled champions.
		ShowBattleEnd (victory, new Dictionary<Champion, int> ());
	}

	// Destroy entities in the battleground and show the appropriate battle result
	public void ShowBattleEnd (bool victory, Dictionary<Champion, int> leveledUp) {
		// The child count is read once; children are only deactivated, never removed, so indices
		// stay valid.
		for (int i = 0, n = SceneObjectsRoot.transform.childCount; i < n; i++) {
			SceneObjectsRoot.transform.GetChild (i).gameObject.SetActive (false);
		}

		GameObject[] champions = GameObject.FindGameObjectsWithTag ("Player");
		foreach (GameObject o in champions) {
			o.SetActive (false);
		}

		// Set before the result UI shows so that Escape then finishes the battle instead of
		// opening the exit popup.
		battleFinished = true;
		EndTerrain.SetActive (true);
		BattleResultController.gameObject.SetActive (true);
		SceneAnimator.SetTrigger ("finish");
		SkipTurnButton.SetActive (false);
		TopText.SetActive (false);

		if (victory) {
			BattleResultController.Victory (leveledUp);
			VictoryEffect.SetActive (true);
		} else {
			BattleResultController.Defeat (leveledUp);
			DefeatEffect.SetActive (true);
		}
	}

	// Handle skill apply event
	public IEnumerator ApplySkill(BasicSkill currentSkill, ChampionController source, List<ChampionController> targets) {
		string skillName = currentSkill.GetName ();
		switch (skillName) {
		case "Hit":
			yield return StartCoroutine (SimpleSkillApplyCoroutine(1, targets [0], HitAudioClip));
			break;

		case "Magic bolt":
			yield return StartCoroutine (MagicProjectileSkillApplyCoroutine(1, source, targets[0], MagicBoltProjectilePrefab));
			break;

		case "Throw stone":
			yield return StartCoroutine(ParabolicProjectileSkillApplyCoroutine(2, PROJECTILE_ANGLE, source, targets[0], ThrowStoneProjectilePrefab));
			break;

		case "Water":
			yield return StartCoroutine (MagicBlastApplyCoroutine (1, targets [0], WaterPrefab, 2.5f, 0f, WaterAudioClip));
			break;

		case "Fire":
			yield return StartCoroutine (MagicBlastApplyCoroutine (2, targets [0], FirePrefab, 2.5f, 0f, FireAudioClip));
			break;

		case "Thunder":
			yield return StartCoroutine (MagicBlastApplyCoroutine (3, targets [0], ThunderPrefab, 2.5f, 0f, ThunderAudioClip));
			break;

		case "Wind":
			yield return StartCoroutine (MagicBlastApplyCoroutine (1, targets [0], WindPrefab, 2.5f, 0f, WindAudioClip));
			break;

		case "Meteor":
			yield return StartCoroutine (MeteorApplyCoroutine (4, targets));
			break;

		case "Shield Bash":
			yield return StartCoroutine (SimpleSkillApplyCoroutine (2, targets [0], ShieldBashClip));
			break;

		case "Mug":
			yield return StartCoroutine (SimpleSkillApplyCoroutine (1, targets [0], MugHitClip));
			break;
			
		case "Quick hands":
			yield return StartCoroutine (SimpleSkillApplyCoroutine (2, targets [0], QuickHandsHitClip));
			break;

		default:
			Debug.LogWarning ("No effects applied to unknown skill: " + skillName);
			break;
		}
	}

	public IEnumerator ApplyAfterEffectSkill(BasicSkill skill, ChampionController target, string parameter) {
		string skillName = skill.GetName ();
		switch (skillName) {
		case "Mug":
			// The parameter must be an integer string; int.Parse throws otherwise.
			yield return StartCoroutine (GoldEffectApplyCoroutine (int.Parse(parameter), target, MoneyClip, LaughClip));
			break;

		case "Quick hands":
			yield return StartCoroutine (GoldEffectApplyCoroutine (int.Parse(parameter), target, QuickHandsMoneyClip, QuickHandsNoClip));
			break;
		}
	}

	// Handle projectile impact event
	private bool lastProjectileImpacted = false;
	/// <summary>
	/// Raised by ProjectileScript; the magic and meteor coroutines poll this flag, so only one of
	/// them should wait at a time.
	/// </summary>
	private void OnProjectileImpacted() {
		lastProjectileImpacted = true;
	}

	// Apply effects to animators and scene and show particle effects for skills w/ Magic Blast behavior
	private IEnumerator MagicBlastApplyCoroutine(int cameraShakeIntensity, ChampionController target, GameObject blastPrefab, float duration, float damageDelay, AudioClip audioClip) {
		SceneAnimator.SetBool ("action", true);
		yield return new WaitForSeconds (FADE_IN_TIME);

		GameObject blast = Instantiate (blastPrefab);
		blast.transform.position = target.Chip.transform.position;
		// The blast is destroyed after its duration whatever happens to the damage display, so a
		// long wait for the result never leaves it behind.
		Destroy (blast, duration);
		yield return new WaitForSeconds (damageDelay);

		yield return StartCoroutine (ApplyDamageCoroutine (cameraShakeIntensity, target, audioClip));
		SceneAnimator.SetBool ("action", false);
	}

	// Apply effects to animators and scene and show particle effects for skills w/ Parabolic Projectile behavior
	private IEnumerator ParabolicProjectileSkillApplyCoroutine(int cameraShakeIntensity, float angle, ChampionController source, ChampionController target, GameObject projectilePrefab) {
		// Wait a bit so projectile isn't born below the scenario
		SceneAnimator.SetBool ("action", true);
		yield return new WaitForSeconds (FADE_IN_TIME);

		// Wait until source is stable to launch projectiles
		Vector3 sourcePosition = source.transform.position;
		// Polls every 0.05 s and launches only once two reads match. A source that keeps moving
		// delays the launch indefinitely.
		while (true) {
			yield return new WaitForSeconds (0.05f);
			Vector3 currentSourcePosition = source.transform.position;
			// If the position changed and after 0.05 it keeps the same, break out of the while
			if (currentSourcePosition != sourcePosition) {
				sourcePosition = currentSourcePosition;
			} else {
				break;
			}
		}
		
		GameObject projectile = Instantiate (projectilePrefab, sourcePosition, Quaternion.identity) as GameObject;
		
		// Calculating the projectil trajectory
		float range = (target.transform.position - sourcePosition).magnitude;
		float gravity = Physics.gravity.z;
		// Standard projectile range R = v²·sin(2θ)/g solved for v. With θ = 60 and g = 9.81, R = 5
		// gives v = sqrt(9.81·5/0.866) ≈ 7.53. Gravity here acts along z, so a negative z gravity
		// yields NaN.
		float initialSpeed = Mathf.Sqrt (gravity * range / Mathf.Sin (2 * angle * Mathf.Deg2Rad));
		
		Vector3 horizontalDirection = (target.transform.position - sourcePosition).normalized;
		// Up in this scene is -z, so the launch goes toward Vector3.back.
		Vector3 verticalDirection = Vector3.back;
		
		Vector3 initialVelocityHorizontal = initialSpeed * Mathf.Cos (angle * Mathf.Deg2Rad) * horizontalDirection;
		Vector3 initialVelocityVertical = initialSpeed * Mathf.Sin (angle * Mathf.Deg2Rad) * verticalDirection;
		Vector3 initialVelocity = initialVelocityHorizontal + initialVelocityVertical;
		
		Collider projectileCollider = projectile.GetComponent<Collider> ();
		Rigidbody projectileBody = projectile.GetComponent<Rigidbody> ();
		
		// The collider stays off while rising so the projectile can't hit the source at launch.
		projectileCollider.enabled = false;
		projectileBody.velocity = initialVelocity;
		
		while (projectile != null && projectile.transform != null) {
			// The collider is enabled once z velocity is positive, meaning the projectile is
			// descending. The loop ends only when the projectile destroys itself on impact.
			if (projectileBody.velocity.z > 0 && !projectileCollider.enabled) {
				projectileCollider.enabled = true;
			}
			yield return null;
		}
		
		yield return StartCoroutine (ApplyDamageCoroutine (cameraShakeIntensity, target));
		SceneAnimator.SetBool ("action", false);
	}

	// Apply effects to animators and scene and show particle effects for skills w/ Magic Projectile behavior
	private IEnumerator MagicProjectileSkillApplyCoroutine(int cameraShakeIntensity, ChampionController source, ChampionController target, GameObject projectilePrefab) {
		// Wait until fade in
		SceneAnimator.SetBool ("action", true);
		yield return new WaitForSeconds (FADE_IN_TIME);

		// Show projectile above scene, falling and disable collider
		Vector3 sourcePosition = source.Chip.transform.position;
		// Subtracting Vector3.back moves the spawn +z, so the bolt starts below the chip and rises
		// at 8 units/s for 1 s.
		GameObject projectile = (Instantiate (projectilePrefab, sourcePosition - Vector3.back, Quaternion.identity)) as 	GameObject;
		Collider projectileCollider = projectile.GetComponent<Collider> ();
		
		projectileCollider.enabled = false;
		ProjectileScript projectileController = projectile.GetComponent<ProjectileScript> ();
		projectileController.impactNormal = Vector3.forward;
		projectileController.OnImpactEvent += OnProjectileImpacted;
		
		Rigidbody projectileRigidBody = projectile.GetComponent<Rigidbody> ();
		projectileRigidBody.velocity = 8 * Vector3.back;
		yield return new WaitForSeconds (1f);
		
		// Make projectile attach to champion
		projectileRigidBody.velocity = Vector3.zero;
		projectile.transform.LookAt (target.transform.position);
		yield return new WaitForSeconds (1f);
		
		// Enable collider and fire, wait until impact
		lastProjectileImpacted = false;
		projectileCollider.enabled = true;
		// Cleared before the collider is enabled so a stale impact from an earlier projectile
		// doesn't end the wait early.
		projectile.GetComponent<Rigidbody> ().AddForce (projectile.transform.forward * 1000);
		
		// Waits forever if the projectile never reports an impact.
		while (!lastProjectileImpacted) {
			yield return null;
		}
		
		// Deregister event
		projectileController.OnImpactEvent -= OnProjectileImpacted;
		
		// "Show" damage
		yield return StartCoroutine (ApplyDamageCoroutine (cameraShakeIntensity, target));
		SceneAnimator.SetBool ("action", false);
	}

	// Apply effects to animators and scene and show particle effects for skills w/ Meteor behavior
	private IEnumerator MeteorApplyCoroutine(int cameraShakeIntensity, List<ChampionController> targets) {
		// Wait until fade in
		SceneAnimator.SetBool ("action", true);
		yield return new WaitForSeconds (FADE_IN_TIME);

		// Calculate average target position
		Vector3 averagePosition = Vector3.zero;
		foreach (ChampionController target in targets) {
			averagePosition += target.Chip.transform.position;
		}
		// Centroid of all targets, so the meteor lands between them. An empty list divides by zero
		// and gives NaN.
		averagePosition /= targets.Count;

		// Show projectile above scene, Instantiate projectile in scene and wait for impact
		GameObject projectile = (Instantiate (MeteorPrefab, averagePosition + Vector3.back * 100, Quaternion.identity)) as GameObject;
		ProjectileScript projectileController = projectile.GetComponent<ProjectileScript> ();
		projectileController.impactNormal = Vector3.forward;
		projectileController.OnImpactEvent += OnProjectileImpacted;
		
		lastProjectileImpacted = false;
		
		while (!lastProjectileImpacted) {
			yield return null;
		}
		
		// Deregister event
		projectileController.OnImpactEvent -= OnProjectileImpacted;
		
		// "Show" damage_
		yield return StartCoroutine (ApplyDamageMultipleCoroutine (cameraShakeIntensity, targets, MeteorExplosionClip));
		SceneAnimator.SetBool ("action", false);
	}

	// Apply effects to scene and show particle effects, intended for money
	private IEnumerator GoldEffectApplyCoroutine (int goldAmount, ChampionController target, AudioClip moneyClip, AudioClip laughClip) {		
		// Waits until the damage coroutine clears "action", so the gold text appears after the
		// hit.
		while (SceneAnimator.GetBool ("action")) {
			yield return null;
		}
		
		MusicManager.Instance.PlaySound (moneyClip, 1);
		GameObject phrase = (Instantiate (FloatingPhrasePrefab, target.Chip.transform.position + new Vector3(0, 0, -0.2f), Quaternion.identity)) as GameObject;
		phrase.GetComponent<MugDisplayController>().ChangeText("Roubado", "" + goldAmount);
		yield return new WaitForSeconds (0.3f);
		MusicManager.Instance.PlaySound (laughClip, 1);
	}

	// Apply effects to animators and scene and show particle effects for skills w/o special behavior
	private IEnumerator SimpleSkillApplyCoroutine(int cameraShakeIntensity, ChampionController target, AudioClip audioClip) {
		// Wait until fade in
		SceneAnimator.SetBool ("action", true);
		yield return new WaitForSeconds (FADE_IN_TIME);

		// dealing damage/changes
		yield return StartCoroutine (ApplyDamageCoroutine (cameraShakeIntensity, target, audioClip));
		SceneAnimator.SetBool ("action", false);
	}

	// Deal multiple damage to each of the targets and show effects
	private IEnumerator ApplyDamageMultipleCoroutine(int cameraShakeIntensity, List<ChampionController> targets, AudioClip audioClip) {
		// The battle logic must set LastPerformedAttack; this busy-waits until then and resets it
		// to Undefined at the end so the next skill waits again.
		while (LastPerformedAttack == AttackResult.Undefined) {
			yield return null;
		}
		
		// The meteor always shakes, even on evasion or zero damage, unlike single-target damage.
		cameraShaker.Shake (cameraShakeIntensity);
		
		if (audioClip != null) {
			AudioSource.PlayClipAtPoint (audioClip, Camera.main.transform.position);
		}
		yield return new WaitForSeconds (0.1f);
		foreach (ChampionController target in targets) {
			target.DisplayPostponedMessage ();
		}
		yield return new WaitForSeconds (0.4f);

		// SkillAppliedEvent fires after messages show; listeners continue the battle flow.
		if (SkillAppliedEvent != null) {
			SkillAppliedEvent ();
		}
		
		yield return new WaitForSeconds (0.4f);
		LastPerformedAttack = AttackResult.Undefined;
	}

	// Deal damage to the target and show effects
	private IEnumerator ApplyDamageCoroutine(int cameraShakeIntensity, ChampionController target, AudioClip audioClip = null) {
		// Wait until we know the action result
		while (LastPerformedAttack == AttackResult.Undefined) {
			// Logs every frame while waiting.
			Debug.Log ("Result is undefined");
			yield return null;
		}
		
		// Evaded, will show message first
		if (LastPerformedAttack == AttackResult.Evaded) {
			AudioSource.PlayClipAtPoint (EvasionAudioClip, target.Chip.transform.position);
			yield return new WaitForSeconds(0.1f);
			target.DisplayPostponedMessage();
			yield return new WaitForSeconds(0.4f);

			if (SkillAppliedEvent != null) {
				SkillAppliedEvent ();
			}
		}
		// Hit, will shake camera and show damage
		else {
			// Only shake if there is positive damage
			if (target.postponedDamage > 0) {
				cameraShaker.Shake(cameraShakeIntensity);

				if (audioClip != null) {
					AudioSource.PlayClipAtPoint (audioClip, target.Chip.transform.position);
				}
				yield return new WaitForSeconds(0.1f);
			}
			target.DisplayPostponedMessage();
			yield return new WaitForSeconds(0.4f);

			if (SkillAppliedEvent != null) {
				SkillAppliedEvent ();
			}
			yield return new WaitForSeconds(0.4f);
		}
		
		// Resetting here is what makes the next skill wait for a fresh result.
		LastPerformedAttack = AttackResult.Undefined;
	}

	// If we killed a champion in one attack
	int numOhkos = 0;
	public void OnOhko() {
		GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_SINGLE_KO);
		// Counts one-hit KOs across this battle; the second unlocks the double-KO achievement.
		if(++numOhkos >= 2) GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_DOUBLE_KO);
	}

	// Show a message
	public void ShowMessage() {
		MusicManager.Instance.PlaySound (ShowPopup, 1);
	}

	// Hide a message
	public void HideMessage() {
		MusicManager.Instance.PlaySound (HidePopup, 1);
	}

	// Handle skill reaction after effect apply event
	public IEnumerator ApplyReactionAfterEffectSkill(ReactionSkill usedSkill, ChampionController target, string afterEffect) {
		string skillName = usedSkill.GetName ();
		switch (skillName) {
		case "Damage back":
			// Shake intensity 0, so the reflected damage shows without camera movement.
			yield return StartCoroutine (SimpleSkillApplyCoroutine (0, target, MugHitClip));
			break;
		}
	}
}
