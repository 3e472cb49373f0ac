/*
 * Keeps the last text seen on each TextMesh and UI Text. After every frame it prints any text that
 * is non-empty and differs from that record, labelled with the owning champion and its current and
 * full HP, or else with the object's root name. A champion at zero HP or below is reported only
 * once, through the dead set.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Prints what a player would see appear on the screen: each new or changed text, and each death.</summary>
public class ScreenPrinter {
	private readonly TextWriter output;
	private readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();
	private readonly HashSet<ChampionController> dead = new HashSet<ChampionController>();

	public ScreenPrinter(TextWriter output) {
		this.output = output;
	}

	private static string Context(Component component) {
		ChampionController champion = component.GetComponentInParent<ChampionController>();
		if (champion != null && champion.Champion != null) {
			return champion.Champion.Name + " (HP " + champion.Hp + "/" + champion.Champion.Hp + ")";
		}
		Transform root = component.transform;
		while (root.parent != null) root = root.parent;
		// Clone suffixes are stripped. A component on the root is named by the root alone, any
		// other as root/object.
		return root.gameObject.name.Replace("(Clone)", "") + (root == component.transform ? "" : "/" + component.gameObject.name);
	}

	private void Show(Component component, string text) {
		string last;
		// A component seen for the first time leaves last null, so any non-empty text prints. An
		// empty text is stored too, so the same text showing again afterwards prints again.
		shown.TryGetValue(component, out last);
		if (!string.IsNullOrEmpty(text) && text != last) output.WriteLine("[" + Context(component) + "] " + text);
		shown[component] = text;
	}

	public void AfterFrame() {
		foreach (TextMesh mesh in Object.FindObjectsOfType<TextMesh>()) Show(mesh, mesh.text);
		foreach (Text text in Object.FindObjectsOfType<Text>()) Show(text, text.text);
		foreach (ChampionController champion in Object.FindObjectsOfType<ChampionController>()) {
			if (champion.Champion != null && champion.Hp <= 0 && dead.Add(champion)) output.WriteLine(champion.Champion.Name + " dies");
		}
	}
}
