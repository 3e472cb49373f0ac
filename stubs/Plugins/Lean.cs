// Stand-in for the Lean Localization plug-in. No translation files ship here, so every phrase reads
// as its own name.
using UnityEngine;

namespace Lean {
	public static class LeanLocalization {
		public static string GetTranslationText(string phraseName) { return phraseName; }
	}

	/// <summary>Shows the translation of its phrase in the TextMesh beside it.</summary>
	public class LeanLocalizedTextMesh : MonoBehaviour {
		public string PhraseName;

		public void SetPhraseName(string phraseName) {
			PhraseName = phraseName;
			TextMesh mesh = GetComponent<TextMesh>();
			if (mesh != null) mesh.text = LeanLocalization.GetTranslationText(phraseName);
		}
	}
}
