/*
 * Displays one skill's localized name and range as a clickable tile. A click raises
 * OnSkillClickedEvent with that skill and then marks the tile selected, and the selected state is
 * mirrored into the animator's "selected" bool.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Lean;

public delegate void OnSkillClickedHandler(BasicSkill skill);

public class SkillTileController : MonoBehaviour, IPointerClickHandler {

    private BasicSkill _skill;
	private bool _selected;

	public Animator Animator;
	public Text SkillName;
	public Text SkillDescription;

    public event OnSkillClickedHandler OnSkillClickedEvent;

    public BasicSkill Skill
    {
        get
        {
            return _skill;
        }
        set
        {
            // Reads the skill's name and range at once, so a null skill cannot be assigned here.
            _skill = value;
			SkillName.text = LeanLocalization.GetTranslationText(_skill.GetName());
			SkillDescription.text = _skill.GetLocalizedRange ();
        }
    }

	public bool Selected {
		get {
			return _selected;
		}
		set {
			_selected = value;
			Animator.SetBool("selected",_selected);
		}
	}

    public void OnPointerClick(PointerEventData eventData)
    {
        // The click is dropped, with only a log line, when nobody listens or no skill is set, and
        // the tile then stays unselected.
        if (OnSkillClickedEvent == null)
        {
            Debug.Log("Listener not set");
            return;
        }
        if (Skill == null)
        {
            Debug.Log("Skill not set");
            return;
        }
        OnSkillClickedEvent(Skill);
		// Runs after the listeners, so this tile ends up selected even if a listener cleared it.
		Selected = true;
    }
}
