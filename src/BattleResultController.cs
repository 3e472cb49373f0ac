/*
 * Shows the end-of-battle banner and then presents each champion that leveled up before handing
 * control back to whichever battle controller is active. Victory or Defeat is the entry point:
 * each schedules ShowResult after TimeForShowResult and starts ShowLeveledUpChampions at once, so
 * the banner and the chip sequence run on separate timers. The chip sequence always ends by
 * starting EndGame. With the defaults and two champions, chips appear at 3s and 7s, the loop ends
 * at 11s and Finish is called at 14s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lean;

public class BattleResultController : MonoBehaviour {

    public float TimeForShowResult = 1f;
    public float TimeForStartingLevelUp = 3f;
    public float TimeForShowingEachChampion = 4f;
    public float TimeForEndingGame = 3f;

    public GameObject LevelUpChampionPrefab;
    public Transform ChampionStopPoint;
    public TextMesh FloatingTextPrefab;

    public GameObject YouWinAudio;
    public GameObject YouLoseAudio;

    public AudioSource LevelUpSFX;

    private TextMesh battleResult;
    private Animator animator;

    /// <summary>
    /// Only Victory sets this to true; Defeat leaves it false, so ShowResult picks the losing text
    /// and audio by default.
    /// </summary>
    private bool victory;

	// Use this for initialization
	void Start () {
        battleResult = GetComponentInChildren<TextMesh>();
        animator = GetComponent<Animator>();
	}

    public void Victory(Dictionary<Champion, int> leveledUpChampions)
    {
        // Invoke delays the banner, and victory is set before the delay runs out, so the order of
        // these two lines does not matter.
        Invoke("ShowResult", TimeForShowResult);
        victory = true;
        StartCoroutine(ShowLeveledUpChampions(leveledUpChampions));
    }

    public void Defeat(Dictionary<Champion, int> leveledUpChampions)
    {
        Invoke("ShowResult", TimeForShowResult);
        StartCoroutine(ShowLeveledUpChampions(leveledUpChampions));
    }

    private void ShowResult()
    {
        if (victory)
        {
            battleResult.text = LeanLocalization.GetTranslationText("You win!");
            YouWinAudio.SetActive(true);
        } else
        {
            battleResult.text = LeanLocalization.GetTranslationText("You lose");
            YouLoseAudio.SetActive(true);
        }
        animator.SetTrigger("show");
    }

    IEnumerator ShowLeveledUpChampions(Dictionary<Champion, int> champions)
    {
        Debug.Log("There are " + champions.Count + " leveled up champions");

        // With no champions the start delay is skipped and EndGame begins right away, so Finish
        // runs after TimeForEndingGame alone.
        if (champions.Count > 0)
        {
            yield return new WaitForSeconds(TimeForStartingLevelUp);
            foreach (KeyValuePair<Champion, int> levelUpChampion in champions)
            {
                GameObject chip = Instantiate(LevelUpChampionPrefab);
                Animator chipAnimator = chip.GetComponent<Animator>();
                ChipController chipController = chip.GetComponent<ChipController>();
                chipController.SetChampion(levelUpChampion.Key);
                chip.transform.SetParent(ChampionStopPoint, false);
                chipAnimator.SetTrigger("show");
                // The floating text is started as a separate coroutine, so it appears one second
                // after the chip while the loop is already counting down
                // TimeForShowingEachChampion.
                StartCoroutine(ShowLevelupInformation(levelUpChampion.Key.Name + " " + LeanLocalization.GetTranslationText("level up") + "!", chipController.TextHolder));
                yield return new WaitForSeconds(TimeForShowingEachChampion);
            }
        }
        StartCoroutine(EndGame());
    }

    IEnumerator ShowLevelupInformation(string text, Transform textHolder)
    {
        yield return new WaitForSeconds(1f);
        TextMesh display = Instantiate(FloatingTextPrefab);
        display.transform.SetParent(textHolder, false);
        display.text = text;
        display.fontSize = 70;
        // The text is lifted one unit above its holder in local space, and its world rotation is
        // then zeroed so it does not take on the chip's tilt.
        display.transform.localPosition += Vector3.up;
        display.transform.eulerAngles = Vector3.zero;
        LevelUpSFX.Play();
    }

    IEnumerator EndGame()
    {
        yield return new WaitForSeconds(TimeForEndingGame);
        // BattleController is preferred; SoloBattleController is used only when no
        // BattleController instance exists.
        if (BattleController.Instance != null)
        {
            BattleController.Instance.Finish();
        } else
        {
            SoloBattleController.Instance.Finish();
        }
    }
}
