/*
 * Plays the cheer or coin sound at full volume through MusicManager; it holds a localized title
 * and amount text but does not change them itself.
 */
using UnityEngine;
using Lean;

public class BountyBattleController : MonoBehaviour {

    public AudioClip CoinSound;
    public AudioClip CheerSound;

    public LeanLocalizedTextMesh title;
    public TextMesh amount;

    public void PlayCheerSound()
    {
        MusicManager.Instance.PlaySound(CheerSound, 1f);
    }

    public void PlayCoinSound()
    {
        MusicManager.Instance.PlaySound(CoinSound, 1f);
    }
}
