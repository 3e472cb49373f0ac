using UnityEngine;
using Lean;

public class BountyBattleController : MonoBehaviour {

    public AudioClip CoinSound;
    public AudioClip CheerSound;

    public LeanLocalizedTextMesh title;
    public TextMesh amount;

    /// <summary>
    /// Public with no caller in these files, so it is likely triggered from an animation event.
    /// </summary>
    public void PlayCheerSound()
    {
        MusicManager.Instance.PlaySound(CheerSound, 1f);
    }

    public void PlayCoinSound()
    {
        MusicManager.Instance.PlaySound(CoinSound, 1f);
    }
}
