/*
 * Displays one champion's name, job, level and job avatar in UI fields, and updates them each time
 * the Champion property is set. A refresh click swaps in a newly generated champion and restarts
 * the attached audio clip. Start caches that AudioSource, so a click before Start runs would find
 * it unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroRowController : MonoBehaviour
{
    #region Public Fields

    public Text ChampionName;
    public Text ChampionJob;
    public Text ChampionLevel;

    public Image ChampionAvatar;

    #endregion Public Fields

    #region Private Fields

    private AudioSource audioSource;
    private Champion _champion;
    #endregion Private Fields
    #region Public Methods
    public Champion Champion
    {
        get
        {
            return _champion;
        }
        set
        {
            // The value must be non-null and have a CurrentJob, since every field is read from it.
            _champion = value;
            ChampionName.text = value.Name;
            ChampionJob.text = value.CurrentJob.JobName;
            ChampionLevel.text = "Level " + value.CurrentJob.Level;
            ChampionAvatar.sprite = JobAvatars.GetAvatar(value.CurrentJob.UntranslatedJobName);
        }
    }

    public void OnRefreshClicked()
    {
        Champion = Champion.GenerateChampion();

        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }
        audioSource.Play();
    }

    #endregion Public Methods
    #region Private Methods

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    #endregion Private Methods
}
