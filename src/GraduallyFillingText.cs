/*
 * Reveals a string into a TextMeshPro label one character at a time. Init resets the state and
 * clears the label, and Update then adds characters as frame time accumulates. Once the last
 * character is shown, it waits half a second before optionally deactivating the object and
 * invoking the callback.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class GraduallyFillingText : MonoBehaviour {

    public delegate void OnDone();
    private int activeSymbol;
    private string plannedText;
    private float lastCharPostedTime;
    private float charDelay = .0625f;
    public TextMeshProUGUI message;
    private bool disableOnDone;
    private float defaultCharDelay = .0625f;
    private OnDone onDone;
    public GraduallyFillingText opposingText;
    /// <summary>
    /// Must be called before any text appears, because Update does nothing while plannedText is
    /// null. Calling it again restarts from the first character.
    /// </summary>
    public void Init(string _plannedText, bool _disableOnDone, OnDone _onDone = null, float _charDelay = .0625f) {
        activeSymbol = 0;
        lastCharPostedTime = 0;
        plannedText = _plannedText;
        message.text = string.Empty;
        charDelay = _charDelay;
        disableOnDone = _disableOnDone;
        onDone = _onDone;
    }

    private void Update() {
        if (plannedText != null) {
            if (activeSymbol < plannedText.Length) {
                // Uses scaled time, so changing Time.timeScale speeds up or slows down the reveal.
                lastCharPostedTime += Time.deltaTime;
                // A long frame can post several characters at once, and the leftover time carries
                // over. Example with a 0.0625 delay: a 0.15 s frame posts two characters and keeps
                // 0.025.
                while ((lastCharPostedTime > charDelay) && activeSymbol < plannedText.Length) {
                    message.text += plannedText[activeSymbol];
                    lastCharPostedTime -= charDelay;
                    if (plannedText[activeSymbol] == '.' || plannedText[activeSymbol] == ','||plannedText[activeSymbol] == '!') {
                        // Punctuation costs two extra delays, so after '.', ',' or '!' the next
                        // character waits three times as long, 0.1875 s at the default.
                        lastCharPostedTime -= charDelay * 2;
                    }
                    activeSymbol++;
                    // Reached once per Init, because activeSymbol then stays at the length, so the
                    // finish sequence is scheduled only once.
                    if (activeSymbol >= plannedText.Length) {
                        if (disableOnDone || onDone != null) {
                            DOTween.Sequence().AppendInterval(.5f).OnComplete(() => {
                                if (disableOnDone) {
                                    gameObject.SetActive(false);
                                }

                                if (onDone != null) {
                                    onDone.Invoke();
                                }
                            });
                        }
                    }
                }
            }
        }
    }
}
