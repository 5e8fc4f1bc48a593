/*
 * Translates text keys through a tab-separated table loaded from the eTranslate resource, and
 * picks the font for the chosen language. Initialize stores both fonts, loads the table and then
 * applies the saved language. That order matters, because the language's column is looked up among
 * the loaded header names. Translate reads a key from that column, falling back to English and
 * then to the key itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class eTranslate {

	public static Font activeFont;
	public static FontStyle fontStyle = FontStyle.Normal;

	private static Font latinFont;
	private static Font nonLatinFont;

	private static string defaultLanguage = "English";
	private static string language = "English";
	/// <summary>
	/// Stays -1 when the language isn't a table column, e.g. with no table or an unlisted name;
	/// Translate then goes straight to English.
	/// </summary>
	private static int languageColumn = -1;

	private static List<string> languages = new List<string>();
	private static Dictionary<string, string[]> table = new Dictionary<string, string[]>();

	private static string[] otherScripts = { "Russian", "Japanese", "ChineseSimplified", "ChineseTraditional", "Korean", "Hindi", "Arabic" };

	private static bool debug = false;

	public static void Initialize(Font englishFont, Font otherFont) {
		latinFont = englishFont;
		nonLatinFont = otherFont;

		Load();
		ChangeLanguage(PlayerPrefs.GetString("eTranslate_language", defaultLanguage));
	}

	//_________________ Table ____________________

	// eTranslate.txt: tab separated, first line "key" then one language name a column.
	// Empty lines and lines starting with # are skipped; \n in a text is a line break.
	private static void Load() {
		languages = new List<string>();
		table = new Dictionary<string, string[]>();

		TextAsset textAsset = Resources.Load<TextAsset>("eTranslate");
		if(textAsset == null) {
			Debug.LogWarning("ETRANSLATE: no eTranslate table found");
			return;
		}

		bool header = true;
		foreach(string eachLine in textAsset.text.Split('\n')) {
			// Drops the carriage return of CRLF line endings.
			string line = eachLine.TrimEnd('\r');
			if(line == string.Empty || line.StartsWith("#")) continue;

			string[] cells = line.Split('\t');
			if(header) {
				// Cell 0 is the key column, so language names start at cell 1.
				for(int i = 1; i < cells.Length; i++) {
					languages.Add(cells[i].Trim());
				}
				header = false;
				continue;
			}

			string key = cells[0].Trim();
			// Rows shorter than the header get empty texts for the missing languages, extra cells
			// are ignored, and a repeated key replaces the earlier row.
			string[] texts = new string[languages.Count];
			for(int i = 0; i < texts.Length; i++) {
				texts[i] = (i + 1 < cells.Length) ? cells[i + 1].Replace("\\n", "\n") : string.Empty;
			}
			table[key] = texts;
		}

		if(debug) Debug.Log("ETRANSLATE: " + table.Count + " keys, languages: " + string.Join(",", languages.ToArray()));
	}

	//_________________ GLOBALS ____________________

	public static void ChangeLanguage(string name) {
		language = name;
		languageColumn = languages.IndexOf(name);
		PlayerPrefs.SetString("eTranslate_language", language);

		// Languages listed in otherScripts use the non-Latin font; every other language uses the
		// Latin one.
		if(Array.IndexOf(otherScripts, language) >= 0) {
			activeFont = nonLatinFont;
		}else {
			activeFont = latinFont;
		}

		if(debug) Debug.Log("ETRANSLATE: language " + language + ", column " + languageColumn);
	}

	public static string Translate(string key) {
		if(key == null) return string.Empty;

		string[] texts;
		if(!table.TryGetValue(key, out texts)) {
			if(debug) Debug.Log("ETRANSLATE: missing key " + key);
			return key;
		}

		// For example, with header "key English French" and row "play Play", French finds its cell
		// empty, so "Play" comes back from the English column.
		if(languageColumn >= 0 && texts[languageColumn] != string.Empty) {
			return texts[languageColumn];
		}

		int englishColumn = languages.IndexOf(defaultLanguage);
		if(englishColumn >= 0 && texts[englishColumn] != string.Empty) {
			return texts[englishColumn];
		}
		return key;
	}

}
