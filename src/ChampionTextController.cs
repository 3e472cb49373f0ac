using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lean;

public class ChampionTextController : MonoBehaviour {
    public GameObject TextPrefab;

    private Transform myTransform;

    // Use this for initialization
    void Start() {
        myTransform = transform;
    }

    private TextMesh CreateText() {
        var go = Instantiate(TextPrefab);
        // Passing false keeps the prefab's local offset, so the text sits relative to this fighter
        // rather than where the prefab was spawned.
        go.transform.SetParent(myTransform, false);
        // Every text lives 0.9 seconds from creation, however it was shown.
        Destroy(go, 0.9f);
        return go.GetComponent<TextMesh>();
    }

    public void DisplayEvade() {
        var mesh = CreateText();

        mesh.text = LeanLocalization.GetTranslationText("Evaded");
        mesh.color = Color.white;
    }

    public void DisplayDamage(int damage) {
        var mesh = CreateText();

        mesh.text = string.Format("-{0}", damage);
        mesh.color = Color.red;
    }

    public void DisplaySkip() {
        var mesh = CreateText();

        mesh.text = LeanLocalization.GetTranslationText("Skipped");
        mesh.color = Color.white;
    }

    /// <summary>
    /// Displays the activated reaction on the character.
    /// </summary>
    /// <param name="reaction">The used reaction.</param>
    /// <param name="delay">if set to <c>true</c> the text will appear with a small delay, suited for when a character can and does react.</param>
    public void DisplayReaction(ReactionSkill reaction, bool delay) {
        if (delay) {
            StartCoroutine(DisplayReactionDelayed(reaction));
        } else {
            var mesh = CreateText();

            mesh.text = "Reaction: " + reaction.GetName();
            mesh.color = Color.green;
        }
    }

    private IEnumerator DisplayReactionDelayed(ReactionSkill reaction) {
        // If this object is disabled or destroyed during the wait, the coroutine stops and no text
        // appears.
        yield return new WaitForSeconds(0.4f);

        // Passing false shows the text now instead of waiting again.
        DisplayReaction(reaction, false);
    }
}
