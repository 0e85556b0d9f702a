/*
 * Shows a timed reputation toast. Show resets the panel, sets the progress bar to the score before
 * the gain and starts a 0.25-second fade-in. When the fade-in ends, the bar tweens to the new
 * score and, on a rank-up, swaps to a rank message. Update counts unscaled seconds since Show and
 * asks Close to fade out once the show time passes and the pointer flag is clear. The fade-in and
 * fade-out share activeCoroutine, so Close cannot begin until the fade-in has finished and simply
 * retries on later frames. Awake stores the instance in the static field and hides the object, so
 * nothing appears until Show runs.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FactionPanel : MonoBehaviour
{
    /// <summary>
    /// Set to the last instance that ran Awake, so other code can reach the panel without holding a
    /// reference.
    /// </summary>
    public static FactionPanel activeFactionPanel;

    /// <summary>
    /// Unscaled seconds since the last Show; it is reset there and compared against showTime in
    /// Update.
    /// </summary>
    private float t;
    /// <summary>
    /// Non-null while either fade coroutine runs; Close checks it so a fade-out never starts on top
    /// of a running fade.
    /// </summary>
    private Coroutine activeCoroutine;

    public TextMeshProUGUI toastText;

    [HideInInspector]
    public Color normalTextColor, transparentTextColor;

    public Image img;
    public Image closeBtn;
    public Image progressBar;

    public TextMeshProUGUI privilegeText;

    public Image[] childImages;
    public RawImage[] childRawImages;

    private bool pointerOver;

    private float showTime = 1.5f;

    private FactionRelationship.Faction.ReputationIncreaseResult currentResult;

    void Awake()
    {
        normalTextColor = toastText.color;
        transparentTextColor = new Color(normalTextColor.r, normalTextColor.g, normalTextColor.b, 0);
        activeFactionPanel = this;
        // Collected once. Every Image and RawImage found is set to white with the fade alpha on
        // each frame of both fades, replacing its own colour.
        childImages = GetComponentsInChildren<Image>();
        childRawImages = GetComponentsInChildren<RawImage>();

        gameObject.SetActive(false);
    }

    void Start()
    {

    }

    void Update()
    {
        // Unscaled time keeps the countdown running while Time.timeScale is 0.
        t += Time.unscaledDeltaTime;

        if (t > showTime && !pointerOver)
        {
            Close();
        }
    }

    public void Show(string _text, float _showTime, FactionRelationship.Faction.ReputationIncreaseResult _rep)
    {
        showTime = _showTime;

        currentResult = _rep;

        gameObject.SetActive(true);
        progressBar.transform.parent.gameObject.SetActive(true);
        privilegeText.gameObject.SetActive(false);
        toastText.gameObject.SetActive(true);

        t = 0;
        toastText.text = _text;

        if (activeCoroutine != null)
        {
            StopCoroutine(activeCoroutine);
        }

        // Starts fully transparent, so the fade-in begins from nothing even if a previous close
        // fade was cut off midway.
        img.color = new Color(0, 0, 0, 0);

        // The last toast's bar fill and rank message must not run on into this one.
        progressBar.DOKill();

        // Example: scoreBefore 30 and pointRequirement 100 give a fill of 0.3. The float cast
        // keeps the division from truncating to 0 when both values are integers.
        progressBar.fillAmount = _rep.scoreBefore / (float)_rep.repLevel.pointRequirement;

        activeCoroutine = StartCoroutine(AppearCoroutine());
    }

    public void Close()
    {
        // Update calls this every frame once time is up. While the fade-in still runs it does
        // nothing and the next frame tries again; once the fade-out starts, the non-null coroutine
        // blocks repeat calls.
        if (activeCoroutine == null)
        {
            activeCoroutine = StartCoroutine(CloseCoroutine());
        }
    }

    public IEnumerator CloseCoroutine()
    {
        float closeTime = 0f;

        while (closeTime < 0.25f)
        {
            closeTime += Time.unscaledDeltaTime;
            // step runs from 0 to 1 over 0.25 s and can pass 1 on the last frame. SmoothStep
            // clamps it, so the alpha ends at exactly 0.
            float step = closeTime / 0.25f;
            img.color = new Color(1, 1, 1, Mathf.SmoothStep(1f, 0f, step));

            for (int a = 0; a < childImages.Length; a++)
            {
                childImages[a].color = img.color;
            }

            for (int a = 0; a < childRawImages.Length; a++)
            {
                childRawImages[a].color = img.color;
            }

            toastText.color = Color.Lerp(normalTextColor, transparentTextColor, Mathf.SmoothStep(0, 1, step));
            privilegeText.color = toastText.color;

            if (closeBtn != null)
            {
                closeBtn.color = img.color;
            }

            yield return null;
        }

        gameObject.SetActive(false);

        // Cleared so the next toast starts with auto-close enabled.
        pointerOver = false;

        activeCoroutine = null;
    }

    public IEnumerator AppearCoroutine()
    {
        float openTime = 0;

        while (openTime < 0.25f)
        {
            openTime += Time.unscaledDeltaTime;
            float step = openTime / 0.25f;
            img.color = new Color(1, 1, 1, Mathf.SmoothStep(0f, 1f, step));

            for (int a = 0; a < childImages.Length; a++)
            {
                childImages[a].color = img.color;
            }

            for (int a = 0; a < childRawImages.Length; a++)
            {
                childRawImages[a].color = img.color;
            }

            toastText.color = Color.Lerp(transparentTextColor, normalTextColor, Mathf.SmoothStep(0, 1, step));
            privilegeText.color = toastText.color;

            if (closeBtn != null)
            {
                closeBtn.color = img.color;
            }

            yield return null;
        }

        // Cleared before the bar animation starts, so Close can fade the panel out while the fill
        // tween or rank message is still pending.
        activeCoroutine = null;

        progressBar.DOFillAmount(currentResult.scoreAfter / (float)currentResult.repLevel.pointRequirement, 0.75f);

        if (currentResult.reachedNewRep)
        {
            // Targeting progressBar lets the DOKill in Show cancel this delayed swap along with
            // the fill tween. The callback fires one second after the fade-in ends.
            DOTween.Sequence().SetTarget(progressBar).AppendInterval(1f).AppendCallback(() =>
            {
                progressBar.transform.parent.gameObject.SetActive(false);
                privilegeText.gameObject.SetActive(true);
                privilegeText.color = toastText.color;
                toastText.gameObject.SetActive(false);

                MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.successSound, 1, 1, 1, true);
                privilegeText.text = string.Format(TranslationHandler.Translate("reputation_rank_achieved"), TranslationHandler.Translate(currentResult.repLevel.relationshipLevelNameKey), TranslationHandler.Translate(currentResult.repLevel.relationshipDescriptionKey));
            });
        }
    }
}
