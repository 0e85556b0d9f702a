/*
 * Writes the two strings passed to ShowHint into the hint panel's header and body text fields.
 */
using UnityEngine;
using TMPro;

public class BasicHint : MonoBehaviour
{
    public TextMeshProUGUI text;
    public TextMeshProUGUI header;

    public void ShowHint(string _header, string _text) {
        header.text = _header;
        text.text = _text;
    }

    public void HideHint() {

    }
}
