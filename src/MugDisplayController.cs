/*
 * Shows a localized title phrase together with a raw value string on two text meshes.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean;

public class MugDisplayController : MonoBehaviour {

	public LeanLocalizedTextMesh title;
	public TextMesh amount;
	
	public void ChangeText(string phraseTitle, string value) {
		title.SetPhraseName(phraseTitle);
		amount.text = value;
	}
	
}
