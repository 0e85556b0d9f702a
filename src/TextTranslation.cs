/*
 * On Start, replaces the text of an attached legacy Text, or if there is none a TMP_Text, with its
 * translation, using the authored text as the lookup key.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TextTranslation : MonoBehaviour {

	private Text currentText;
	private TMP_Text currentTextTmp;
	public bool replaceEnterChars;

	/// <summary>
	/// Runs once, so text set later is not translated. With replaceEnterChars on, each literal
	/// backslash-n in the translation becomes a real line break.
	/// </summary>
	void Start () {
		currentText = GetComponent<Text>();
		if (currentText == null) {
			currentTextTmp = GetComponent<TMP_Text>();
		}
		if (replaceEnterChars) {
			if (currentText != null) {
				currentText.text =
					TranslationHandler.Translate(currentText.text).Replace("\\n", "\n");
			}
			else if (currentTextTmp != null) {
				currentTextTmp.text = TranslationHandler.Translate(currentTextTmp.text).Replace("\\n", "\n");
			}
		}
		else {
			if (currentText != null) {
				currentText.text =
					TranslationHandler.Translate(currentText.text);
			}
			else if (currentTextTmp != null) {
				currentTextTmp.text = TranslationHandler.Translate(currentTextTmp.text).Replace("\\n", "\n");
			}
		}
	}
}
