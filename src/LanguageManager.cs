using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The texts of the labels, read from the strings file shipped with the game.
/// </summary>
public static class LanguageManager {

	static Dictionary<string, string> texts;

	/// <summary>
	/// A key the strings file lacks is shown as it is.
	/// </summary>
	public static string GetText(string key) {
		if (texts == null) {
			texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("strings_en").text);
		}
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}
}
