/*
 * Runs the visual and audio side of a battle scene: skill animations, projectiles, damage
 * feedback, achievements and the end-of-battle screen. ApplySkill and the related after-effect
 * methods pick a coroutine by matching the skill's name string. Each animation coroutine sets the
 * SceneAnimator "action" flag, plays its effect, and then waits in ApplyDamageCoroutine or
 * ApplyDamageMultipleCoroutine. Those wait until another caller sets LastPerformedAttack to
 * something other than Undefined, then show the postponed messages and raise SkillAppliedEvent.
 * Finally they reset LastPerformedAttack to Undefined, so each attack needs a fresh result.
 * Instance is a static handle that is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Raised once per damage display, after the target's postponed message has been shown.
/// </summary>
public delegate void SkillAppliedHandler();

public class BattleSceneController : MonoBehaviour {

    public GameObject SceneObjectsRoot;

    public GameObject ConfirmExitPopup;

    public static BattleSceneController Instance { get; private set; }
    /// <summary>
    /// Seconds each skill coroutine waits after raising the "action" flag before its effect starts.
    /// </summary>
    private const float FADE_IN_TIME = 0.45f;
    /// <summary>
    /// Launch angle in degrees for parabolic projectiles; at 60 degrees sin(2θ) is about 0.866.
    /// </summary>
    private const int PROJECTILE_ANGLE = 60;

    public Animator SceneAnimator;

    public event SkillAppliedHandler SkillAppliedEvent;

    /// <summary>
    /// This is the handshake with the damage coroutines: they spin until it leaves Undefined and
    /// reset it to Undefined when they finish.
    /// </summary>
    [HideInInspector]
    public AttackResult LastPerformedAttack = AttackResult.Undefined;
    private Animator originAnimator; 
    private Animator targetAnimator;
    private Transform originTransform;
    private Transform targetTransform;

    public ButtonTargetController ButtonTargetController;

    private CameraShake cameraShaker; 

    public BattleResultController BattleResultController;

    public GameObject VictoryEffect;
    public GameObject DefeatEffect;
    public GameObject EndTerrain;

    public GameObject SkipTurnButton;

    public GameObject TopText;

    public AudioClip EvasionAudioClip;
    public AudioClip HitAudioClip;

    public GameObject MagicBoltProjectilePrefab;
    public GameObject ThrowStoneProjectilePrefab;

    public GameObject FirePrefab;
    public GameObject WaterPrefab;
    public GameObject ThunderPrefab;
    public GameObject WindPrefab;

    public AudioClip FireAudioClip;
    public AudioClip WaterAudioClip;
    public AudioClip ThunderAudioClip;
    public AudioClip WindAudioClip;

    public GameObject MeteorPrefab;
    public AudioClip MeteorExplosionClip;
    public AudioClip ShieldBashClip;

    /// <summary>
    /// Once true, Escape calls BattleController.Instance.Finish instead of toggling the exit popup.
    /// </summary>
    private bool battleFinished;

    public AudioClip MugHitClip;
    public AudioClip MoneyClip;
    public AudioClip LaughClip;

    /// <summary>
    /// Counts one-hit KOs in this scene; Awake resets it, and OnOhko unlocks the double-KO
    /// achievement from the second KO onward.
    /// </summary>
    private int numOhkos = 0;

    public AudioClip QuickHandsHitClip;
    public AudioClip QuickHandsMoneyClip;
    public AudioClip QuickHandsNoClip;

    public GameObject FloatingPhrasePrefab;

    /// <summary>
    /// Set by the ProjectileScript impact event through OnProjectileImpacted, and polled each frame
    /// by the projectile coroutines.
    /// </summary>
    private bool lastProjectileImpacted;

    void Awake()
    {
        // Battle music starts here, and OnDestroy switches back to the pre-battle track.
        MusicManager.Instance.PlayMusic(MusicManager.Instance.MusicBattle, MusicManager.Instance.VolumeBattle);
        Instance = this;
        numOhkos = 0;
    }

    void OnDestroy()
    {
        Instance = null;
        MusicManager.Instance.PlayMusic(MusicManager.Instance.MusicPreBattle, MusicManager.Instance.VolumePreBattle);
    }

    void Start()
    {
        cameraShaker = GetComponent<CameraShake>();
        GoogleAnalyticsV4.instance.LogScreen("Battle");
    }

    public void StartingReorder()
    {
        SceneAnimator.SetTrigger("reorder");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (battleFinished)
            {
                BattleController.Instance.Finish();
            }
            else
            {
                ConfirmExitPopup.SetActive( !ConfirmExitPopup.activeSelf );
            }
        }
    }

    public void StartAction(ActionSkill championAction)
    {
        SceneAnimator.SetBool("action", true);
        // Only "Try harder" is forwarded to the tap target; for any other name only the "action"
        // animator flag changes.
        switch (championAction.GetName())
        {
            case "Try harder":
                ButtonTargetController.StartAction(championAction as TryHarderAction);
                break;   
        }
    }

    public void StopAction(ActionSkill championAction)
    {
        SceneAnimator.SetBool("action", false);
        switch (championAction.GetName())
        {
            case "Try harder":
                ButtonTargetController.StopAction(championAction as TryHarderAction);
                break;
        }
    }

    public void MockBattleEnd(bool victory)
    {
        ShowBattleEnd(victory, new Dictionary<Champion, int>());
    }

    public void ShowBattleEnd(bool victory, Dictionary<Champion, int> leveledUp)
    {
        // The child count is read once into i before the loop, and objects are then deactivated by
        // index.
        for (int i = SceneObjectsRoot.transform.childCount, j = 0; j < i; ++j)
            SceneObjectsRoot.transform.GetChild(j).gameObject.SetActive(false);

        // Everything tagged "Player" is hidden as well, so only the end terrain and the result
        // objects stay visible.
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        for (int i = 0; i < players.Length; ++i)
            players[i].SetActive(false);

        battleFinished = true;
        
        EndTerrain.SetActive(true);
        BattleResultController.gameObject.SetActive(true);

        SceneAnimator.SetTrigger("finish");
        SkipTurnButton.SetActive(false);
        TopText.SetActive(false);

        if (victory) {
            BattleResultController.Victory(leveledUp);
            VictoryEffect.SetActive(true);
		} else {
            BattleResultController.Defeat(leveledUp);
			DefeatEffect.SetActive(true);
		}
    }

    public IEnumerator ApplySkill(BasicSkill currentSkill, ChampionController source, List<ChampionController> targets)
    {
        string skillName = currentSkill.GetName();

        // The first number in each call is the camera shake intensity; single-target skills use
        // targets[0], so targets must not be empty for them. An unknown name only logs a warning
        // and finishes at once, without waiting for a result.
        switch (skillName)
        {
            case "Hit":
                yield return StartCoroutine(SimpleSkillApplyCoroutine(1, targets[0], HitAudioClip));
                break;
            case "Magic bolt":
                yield return StartCoroutine(MagicProjectileSkillApplyCoroutine(1, source, targets[0], MagicBoltProjectilePrefab));
                break;
            case "Throw stone":
                yield return StartCoroutine(ParabolicProjectileSkillApplyCoroutine(2, PROJECTILE_ANGLE, source, targets[0], ThrowStoneProjectilePrefab));
                break;
            case "Water":
                yield return StartCoroutine(MagicBlastApplyCoroutine(1, targets[0], WaterPrefab, 2.5f, 0.0f, WaterAudioClip));
                break;
            case "Fire":
                yield return StartCoroutine(MagicBlastApplyCoroutine(2, targets[0], FirePrefab, 2.5f, 0.0f, FireAudioClip));
                break;
            case "Thunder":
                yield return StartCoroutine(MagicBlastApplyCoroutine(3, targets[0], ThunderPrefab, 2.5f, 0.0f, ThunderAudioClip));
                break;
            case "Wind":
                yield return StartCoroutine(MagicBlastApplyCoroutine(1, targets[0], WindPrefab, 2.5f, 0.0f, WindAudioClip));
                break;
            case "Meteor":
                yield return StartCoroutine(MeteorApplyCoroutine(4, targets));
                break;
            case "Shield Bash":
                yield return StartCoroutine(SimpleSkillApplyCoroutine(2, targets[0], ShieldBashClip));
                break;

            case "Mug":
                yield return StartCoroutine(SimpleSkillApplyCoroutine(1, targets[0], MugHitClip));
                break;
            case "Quick hands":
                yield return StartCoroutine(SimpleSkillApplyCoroutine(2, targets[0], QuickHandsHitClip));
                break;
            default:
                Debug.LogWarning("No effects applied to unknown skill: " + skillName);
                break;
        }
    }

    public IEnumerator ApplyAfterEffectSkill(BasicSkill skill, ChampionController target, string parameter)
    {
        string skillName = skill.GetName();
        switch(skillName)
        {
            case "Mug":
                // The parameter is parsed as the gold amount, so a non-numeric string makes
                // int.Parse throw.
                yield return StartCoroutine(GoldEffectApplyCoroutine(int.Parse(parameter), target, MoneyClip, LaughClip));
                break;
            case "Quick hands":
                yield return StartCoroutine(GoldEffectApplyCoroutine(int.Parse(parameter), target, QuickHandsMoneyClip, QuickHandsNoClip));
                break;
        }
    }

    void OnProjectileImpacted()
    {
        lastProjectileImpacted = true;
    }

    IEnumerator MagicBlastApplyCoroutine(int cameraShakeIntensity, ChampionController target, GameObject blastPrefab, float duration, float damageDelay, AudioClip audioClip)
    {
        // The flag stays true until the damage step ends; GoldEffectApplyCoroutine waits on that
        // flag.
        SceneAnimator.SetBool("action", true);
        
        yield return new WaitForSeconds(FADE_IN_TIME);

        GameObject blast = Instantiate(blastPrefab);
        blast.transform.position = target.Chip.transform.position;
        // The blast is destroyed after duration seconds whether or not the damage step has
        // finished.
        Destroy(blast, duration);

        yield return new WaitForSeconds(damageDelay);

        yield return StartCoroutine(ApplyDamageCoroutine(cameraShakeIntensity, target, audioClip));

        SceneAnimator.SetBool("action", false);
    }

    IEnumerator ParabolicProjectileSkillApplyCoroutine(int cameraShakeIntensity, float angle, ChampionController source, ChampionController target, GameObject projectilePrefab)
    {
        SceneAnimator.SetBool("action", true);
        
        yield return new WaitForSeconds(FADE_IN_TIME);
        // Polls every 0.05 seconds until two samples in a row are equal, so the throw waits until
        // the source has stopped moving.
        Vector3 sourcePosition = source.transform.position;
        do
        {
            yield return new WaitForSeconds(0.05f);
            Vector3 currentSourcePosition = source.transform.position;
            if (currentSourcePosition != sourcePosition)
            {
                sourcePosition = currentSourcePosition;
            } else
            {
                break;
            }
        } while (true);

        GameObject projectile = Instantiate(projectilePrefab, sourcePosition, Quaternion.identity) as GameObject;

        float range = (target.transform.position - sourcePosition).magnitude;
        float gravity = Physics.gravity.z;
        // This inverts the projectile range formula R = v² sin(2θ) / g. For example, with g = 10,
        // a range of 5 and θ = 60, v = sqrt(50 / 0.866) ≈ 7.6.
        float initialSpeed = Mathf.Sqrt(gravity * range / Mathf.Sin(2 * angle * Mathf.Deg2Rad));
        
        Vector3 horizontalDirection = (target.transform.position - sourcePosition).normalized;
        // Negative z is treated as up here, so a descending projectile has a positive z velocity,
        // which is the check used in the loop below.
        Vector3 verticalDirection = -Vector3.forward;
        Vector3 initialVelocityHorizontal = initialSpeed * Mathf.Cos(angle * Mathf.Deg2Rad) * horizontalDirection;
        Vector3 initialVelocityVertical = initialSpeed * Mathf.Sin(angle * Mathf.Deg2Rad) * verticalDirection;
        Vector3 initialVelocity = initialVelocityHorizontal + initialVelocityVertical;

        Collider projectileCollider = projectile.GetComponent<Collider>(); 
        Rigidbody projectileBody = projectile.GetComponent<Rigidbody>();

        // When we shoot a projectile upwards enough, it will collider with the enemy champion
        // before we want it to. To prevent this, we first disable the collider and enable it
        // when the projectile is descending already
        projectileCollider.enabled = false;
        projectileBody.velocity = initialVelocity;

        // The loop ends when the projectile object is destroyed, which Unity's null comparison
        // detects. Damage is then applied with no hit clip.
        while (projectile != null && projectile.transform != null)
        {
            // The velocity in the direction of gravity must be positive (descending)
            if (projectileBody.velocity.z > 0 && !projectileCollider.enabled)
            {
                projectileCollider.enabled = true;
            }

            yield return null;
        }

        yield return StartCoroutine(ApplyDamageCoroutine(cameraShakeIntensity, target, null));
        SceneAnimator.SetBool("action", false);
    }

    IEnumerator MagicProjectileSkillApplyCoroutine(int cameraShakeIntensity, ChampionController source, ChampionController target, GameObject projectilePrefab)
    {
        SceneAnimator.SetBool("action", true);

        yield return new WaitForSeconds(FADE_IN_TIME);

        Vector3 sourcePosition = source.Chip.transform.position;

        // Move the projectile behind the player and make it not collider with anything for one second
        GameObject projectile = Instantiate(projectilePrefab, sourcePosition - Vector3.back, Quaternion.identity) as GameObject;
        Collider projectileCollider = projectile.GetComponent<Collider>();
        projectileCollider.enabled = false;

        // Find the projectile's controller and the projectile's rigid body
        ProjectileScript projectileController = projectile.GetComponent<ProjectileScript>();
        projectileController.impactNormal = Vector3.forward;
        projectileController.OnImpactEvent += OnProjectileImpacted;
        Rigidbody projectileRigidBody = projectile.GetComponent<Rigidbody>();

        // Add a small attraction for appeal
        projectileRigidBody.velocity = 8 * Vector3.back;
        // At 8 units per second for one second, the projectile drifts 8 units along Vector3.back
        // before it is stopped.
        yield return new WaitForSeconds(1.0f);
        projectileRigidBody.velocity = Vector3.zero;

        // Make the projectile look at the enemy and wait a second before throwing it
        projectile.transform.LookAt(target.transform.position);
        yield return new WaitForSeconds(1.0f);

        // The flag is cleared just before the collider is turned on, so only an impact from this
        // throw ends the wait below.
        lastProjectileImpacted = false;
        projectileCollider.enabled = true;

        // Shot the silly projectile
        projectile.GetComponent<Rigidbody>().AddForce(projectile.transform.forward * 1000);

        while (!lastProjectileImpacted)
        {
            yield return null;
        }

        // The handler is unsubscribed after the hit so this instance is not notified again by the
        // same projectile.
        projectileController.OnImpactEvent -= OnProjectileImpacted;

        yield return StartCoroutine(ApplyDamageCoroutine(cameraShakeIntensity, target, null));
        SceneAnimator.SetBool("action", false);
    }

    IEnumerator MeteorApplyCoroutine(int cameraShakeIntensity, List<ChampionController> targets)
    {
        SceneAnimator.SetBool("action", true);

        yield return new WaitForSeconds(FADE_IN_TIME);

        // The meteor is aimed at the mean chip position of all targets. For example, chips at x =
        // 0 and x = 4 give x = 2, and the meteor spawns 100 units along Vector3.back from there.
        Vector3 averagePosition = Vector3.zero;
        foreach (ChampionController target in targets)
        {
            averagePosition += target.Chip.transform.position;
        }
        averagePosition /= targets.Count;

        GameObject projectile = Instantiate(MeteorPrefab, averagePosition + Vector3.back * 100, Quaternion.identity) as GameObject;

        ProjectileScript projectileController = projectile.GetComponent<ProjectileScript>();
        projectileController.impactNormal = Vector3.forward;
        projectileController.OnImpactEvent += OnProjectileImpacted;

        lastProjectileImpacted = false;

        while (!lastProjectileImpacted)
        {
            yield return null;
        }

        projectileController.OnImpactEvent -= OnProjectileImpacted;

        // A single shake and sound covers all targets, and then every target's postponed message
        // is shown together.
        yield return StartCoroutine(ApplyDamageMultipleCoroutine(cameraShakeIntensity, targets, MeteorExplosionClip));

        SceneAnimator.SetBool("action", false);
    }

    IEnumerator GoldEffectApplyCoroutine(int goldAmount, ChampionController target, AudioClip moneyClip, AudioClip laughClip)
    {
        // Waits until the hit coroutine clears the "action" flag, so the gold display comes after
        // the damage feedback.
        while (SceneAnimator.GetBool("action"))
        {
            yield return null;
        }

        MusicManager.Instance.PlaySound(moneyClip, 1f);
        
        GameObject phrase = Instantiate(FloatingPhrasePrefab, target.Chip.transform.position + new Vector3(0f, 0f, -0.2f), Quaternion.identity) as GameObject;
        // The label text is fixed here and not passed through localization; the amount is the
        // parsed parameter.
        phrase.GetComponent<MugDisplayController>().ChangeText("Roubado", goldAmount.ToString());

        yield return new WaitForSeconds(0.3f);

        MusicManager.Instance.PlaySound(laughClip, 1f);
    }

    IEnumerator SimpleSkillApplyCoroutine(int cameraShakeIntensity, ChampionController target, AudioClip audioClip)
    {
        SceneAnimator.SetBool("action", true);

        yield return new WaitForSeconds(FADE_IN_TIME);

        yield return StartCoroutine(ApplyDamageCoroutine(cameraShakeIntensity, target, audioClip)); 

        SceneAnimator.SetBool("action", false);
    }

    IEnumerator ApplyDamageMultipleCoroutine(int cameraShakeIntensity, List<ChampionController> targets, AudioClip audioClip)
    {
        // Unlike the single-target version, this path does not check for evasion or for postponed
        // damage before shaking.
        while (LastPerformedAttack == AttackResult.Undefined)
        {
            yield return null;
        }


        cameraShaker.Shake(cameraShakeIntensity);

        if (audioClip != null)
        {
            AudioSource.PlayClipAtPoint(audioClip, Camera.main.transform.position);
        }

        yield return new WaitForSeconds(0.1f);

        foreach (ChampionController target in targets)
        {
            target.DisplayPostponedMessage();
        }

        yield return new WaitForSeconds(0.4f);

        if (SkillAppliedEvent != null)
        {
            SkillAppliedEvent();
        }

        yield return new WaitForSeconds(0.4f);
        LastPerformedAttack = AttackResult.Undefined;
       
    }

    IEnumerator ApplyDamageCoroutine(int cameraShakeIntensity, ChampionController target, AudioClip audioClip)
    {
        while (LastPerformedAttack == AttackResult.Undefined)
        {
            Debug.Log("Result is undefined");
            yield return null;
        }

        // An evaded attack plays the evasion sound at the target and does not shake the camera. It
        // also skips the final 0.4 second pause that the hit path has.
        if (LastPerformedAttack == AttackResult.Evaded)
        {
            AudioSource.PlayClipAtPoint(EvasionAudioClip, target.Chip.transform.position);
            yield return new WaitForSeconds(0.1f);
            target.DisplayPostponedMessage();

            yield return new WaitForSeconds(0.4f);

            if (SkillAppliedEvent != null)
            {
                SkillAppliedEvent();
            }
        }
        else
        {
		    // Shake and sound happen only when damage is pending. A hit with damage takes 0.9
		    // seconds after the result arrives; a hit without damage takes 0.8 seconds.
		    if (target.postponedDamage > 0)
            {
                cameraShaker.Shake(cameraShakeIntensity);

                if (audioClip != null)
                {
                    AudioSource.PlayClipAtPoint(audioClip, target.Chip.transform.position);
                }
                yield return new WaitForSeconds(0.1f);
            }
                
            target.DisplayPostponedMessage();

            yield return new WaitForSeconds(0.4f);

            if (SkillAppliedEvent != null)
            {
                SkillAppliedEvent();
            }
            yield return new WaitForSeconds(0.4f);
        }

        // Resetting the result here lets the next skill's coroutine wait for a new attack result.
        LastPerformedAttack = AttackResult.Undefined;
    }

    public void OnOhko()
    {
        GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_SINGLE_KO);

        // The pre-increment makes the first KO unlock only the single-KO achievement; the second
        // and every later KO also call the double-KO unlock.
        if ((++numOhkos) >= 2)
        {
            GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_DOUBLE_KO);
        }
    }
    public IEnumerator ApplyReactionAfterEffectSkill(ReactionSkill usedSkill, ChampionController target, string afterEffect)
    {
        string skillName = usedSkill.GetName();
        switch (skillName)
        {
            case "Damage back":
                yield return StartCoroutine(SimpleSkillApplyCoroutine(1, target, MugHitClip));
                break;
            default:
                // Any reaction other than "Damage back" throws, which ends the coroutine with the
                // exception.
                throw new NotImplementedException("Reaction not implemented: " + skillName);
        }
    }
}
