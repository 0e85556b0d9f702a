/*
 * Keeps one lazily created, shared key-to-text dictionary loaded from XML. The XML has a lang root
 * holding line elements, and each line has a key attribute. SetLanguage rebuilds the dictionary
 * from a Resources text asset, and AppendLanguageFile merges extra entries from a file on disk.
 * The static Translate and TranslateRichText methods read through getInstance, so the first lookup
 * loads English.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

public class TranslationHandler
{
		private static TranslationHandler activeHandler = null;

		public string language = string.Empty;

		internal Dictionary<string, string> dictionary = new Dictionary<string, string> ();

		/// <summary>
		/// The constructor is private, so getInstance is the only way to get a handler, and English
		/// is loaded before any lookup.
		/// </summary>
		private TranslationHandler ()
		{
				SetLanguage ("en");
		}

		public static TranslationHandler getInstance ()
		{

				if (activeHandler == null) {
						activeHandler = new TranslationHandler ();
				}
				return activeHandler;
		}

		public void SetLanguage (string _lang_val)
		{
				// Asking for the current language again neither reloads the asset nor drops
				// appended entries.
				if (language == _lang_val) {
						return;
				}
				language = _lang_val;

				// Switching language discards everything, including entries merged earlier by
				// AppendLanguageFile.
				dictionary = new Dictionary<string, string> ();

				var txt = Resources.Load<TextAsset> ("language/" + language).text;
				XDocument xmlDoc = XDocument.Parse (txt);
				if (xmlDoc != null) {

						XElement lang_elt = xmlDoc.Element ("lang");

						foreach (XElement line in lang_elt.Descendants("line")) {
							// A key repeated in the asset makes Add throw. The error is logged and
							// the first value is kept.
							try {
								dictionary.Add (line.Attribute ("key").Value, line.Value.ToString ());
						} catch (System.Exception e) {
								Debug.LogError ("Failed to add " + line.Attribute ("key") + " key to dictionary:" + e.Message);
						}	
						}

				}
		}

		public void AppendLanguageFile (string fname, bool replaceExisting = false)
		{

				// A missing file, or one that fails to parse, returns without changing the
				// dictionary. Because DTD processing is prohibited, a file that contains a DTD
				// fails to load and adds nothing.
				if (!System.IO.File.Exists (fname)) {
						return;
				}

			XDocument xmlDoc = null;
			try
			{
				XmlReaderSettings settings = new XmlReaderSettings ();
				settings.DtdProcessing = DtdProcessing.Prohibit;
				settings.XmlResolver = null;
				using (XmlReader reader = XmlReader.Create (fname, settings))
				{
					xmlDoc = XDocument.Load (reader);
				}
			} catch (System.Exception)
			{
				xmlDoc = null;
			}

				if (xmlDoc != null) {

						XElement lang_elt = xmlDoc.Element ("lang");

						foreach (XElement line in lang_elt.Descendants("line")) {

								// Keys that already exist keep their current text unless
								// replaceExisting is true. New keys are always added.
								if (dictionary.ContainsKey (line.Attribute ("key").Value)) {
										if (replaceExisting) {
												dictionary [line.Attribute ("key").Value] = line.Value.ToString ();

										}
								} else {
										dictionary.Add (line.Attribute ("key").Value, line.Value.ToString ());
								}

						}

				}
		}

		public static string Translate (string key)
		{
				// An empty key gives an empty string. An unknown key is returned unchanged, so
				// missing entries show their key on screen.
				if (key.Length == 0) {
						return string.Empty;
				}


				if (getInstance ().dictionary.ContainsKey (key)) {

						// Stored text holds a literal backslash followed by n, which is turned
						// into a real line break here.
						return getInstance ().dictionary [key].Replace ("\\n", "\n");
				}

				return key;
		}

		public static string TranslateRichText (string key)
		{
			if (key.Length == 0) {
				return string.Empty;
			}

			if (getInstance ().dictionary.ContainsKey (key)) {

				var txt = getInstance ().dictionary [key].Replace ("\\n", "\n");

				// [c]～[/c]のタグをリッチテキスト用に変換
				string pattern = @"\[c([0-9a-fA-F]+)\](.*?)\[\/c]";
				Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);

				// The non-greedy match handles each tag pair separately, so "[cff0000]Hi[/c]"
				// becomes "<color=#ff0000>Hi</color>".
				txt = regex.Replace (txt, "<color=#$1>$2</color>");

				return txt;
			}

			return key;
		}
}
