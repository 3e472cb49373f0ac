/*
 * Builds the skill panel for one champion. SetSkillsForChampion creates a tile for the current
 * job's basic skill, routes its clicks back here, shows the job avatar, and announces the basic
 * skill as chosen. OnSkillSelected forwards each choice to OnSkillSelectedEvent and marks as
 * selected only the tiles holding an equal skill. Clear hides the avatar, destroys every tile and
 * resets the scroller.
 */
using UnityEngine;
using UnityEngine.UI;

public delegate void OnSkillSelectedHandler(BasicSkill skill);

public class SkillsController : MonoBehaviour{

	public GameObject SkillPrefab;
	public Transform SkillsParent;
	public Image ChampionImage;

    public event OnSkillSelectedHandler OnSkillSelectedEvent;

	public void SetSkillsForChampion(ChampionController championController){
		Job currentJob = championController.Champion.CurrentJob;
        BasicSkill basicSkill = currentJob.Basic;
		GameObject basicSkillTile = Instantiate(SkillPrefab);
		SkillTileController basicSkillController = basicSkillTile.GetComponent<SkillTileController>();
        basicSkillController.Skill = basicSkill;
	    basicSkillController.Selected = true;
        basicSkillController.OnSkillClickedEvent += OnSkillSelected;
		// Passing false keeps the prefab's local layout values rather than its world position.
		basicSkillTile.transform.SetParent(SkillsParent,false);

	    ChampionImage.gameObject.SetActive(true);
        ChampionImage.sprite = JobAvatars.GetAvatar(championController.Champion.CurrentJob.UntranslatedJobName);

        // Announces the basic skill at once, so listeners learn the default choice as soon as the
        // panel is set up.
        OnSkillSelected(basicSkill);
	}

    public void OnSkillSelected(BasicSkill skill)
    {
        if (OnSkillSelectedEvent != null)
        {
            OnSkillSelectedEvent(skill);
        }
        // Uses Equals, so every tile whose skill equals the chosen one stays selected and all
        // others are cleared.
        for (int i = SkillsParent.childCount - 1; i >= 0; --i) {
            SkillTileController tile = SkillsParent.GetChild(i).GetComponent<SkillTileController>();
            tile.Selected = skill.Equals(tile.Skill);
        }
	}

	public void Clear(){
        ChampionImage.sprite = null;
        ChampionImage.gameObject.SetActive(false);
		for(int i = SkillsParent.childCount - 1;i >= 0;--i) {
			// Destroy takes effect at the end of the frame, so these tiles remain children until
			// then.
			Destroy(SkillsParent.GetChild(i).gameObject);
        }
		// Finds the first SkillPageScroller on this object or its children and puts its row back
		// at the start.
		GetComponentInChildren<SkillPageScroller> ().Reset ();
	}
}
