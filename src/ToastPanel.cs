/*
 * Shows a toast message that fades in and out and then dismisses itself. A static reference to the
 * instance lets other code call Show. Show resets a timer and restarts the fade-in, and Update
 * closes the toast once the timer passes the display time, unless the pointer is hovering over it.
 * The fade-out deactivates the object when it ends. activeCoroutine marks a fade in progress, and
 * Close is ignored while it is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ToastPanel : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler {

    public static ToastPanel activeToastPanel;

    float t = 0f;
    const float TOAST_TIME = 1.5f;

    Coroutine activeCoroutine = null;

    public TextMeshProUGUI toastText;
    [HideInInspector]
    public Color normalTextColor;
    [HideInInspector]
    public Color transparentTextColor;

    public Image img;
    public Image closeBtn;

    public Image[] childImages = null;
    public RawImage[] childRawImages = null;

    bool scaledTime = false;

    bool pointerOver = false;

    private void Awake() {
        // The text colour is cached before any fade changes it. Both fades lerp between this
        // colour and a fully transparent copy of it.
        normalTextColor = toastText.color;
        transparentTextColor = new Color(normalTextColor.r, normalTextColor.g, normalTextColor.b, 0);
        activeToastPanel = this;
        childImages = GetComponentsInChildren<Image>();
        childRawImages = GetComponentsInChildren<RawImage>();
        // The object is hidden until Show is called. Awake has already run by this point, so
        // activeToastPanel is set.
        gameObject.SetActive(false);
    }

    void Start() {
        
    }

    void Update() {
        // Uses unscaled time so the toast still expires when timeScale is zero.
        t += Time.unscaledDeltaTime;
        if(t > TOAST_TIME && !pointerOver)
            Close();
    }

    public void Show(string _text, bool isPositive = false, bool block = false) {
        gameObject.SetActive(true);
        // The timer starts negative so longer texts stay up longer. Integer division means a
        // 45-character text starts at -3 and closes after 4.5 seconds, while anything under 15
        // characters starts at 0.
        t = -_text.Length/15;
        toastText.text = _text;
        // Stopping the running fade lets a new message restart the fade-in from zero, even in the
        // middle of a close.
        if (activeCoroutine != null)
            StopCoroutine(activeCoroutine);
        img.color = new Color(0, 0, 0, 0);
        activeCoroutine = StartCoroutine(AppearCoroutine());
        // With block set, the background catches raycasts. This also lets hovering keep the toast
        // open.
        if (block)
            img.raycastTarget = true;
        else
            img.raycastTarget = false;
    }

    public void Close() {
        // Update calls Close every frame after the timeout. If the fade-in is still running, the
        // close starts on the first frame after it finishes.
        if (activeCoroutine == null)
            activeCoroutine = StartCoroutine(CloseCoroutine());
    }

    public IEnumerator CloseCoroutine() {
        float closeTime = 0f;
        while(closeTime < 0.25f) {
            closeTime += Time.unscaledDeltaTime;
            float step = closeTime / 0.25f;
            // Every child image and the close button copy the background's fading white colour,
            // which replaces their own tint.
            img.color = new Color(1f, 1f, 1f, Mathf.SmoothStep(1f, 0f, step));
            for ( int i = 0; i < childImages.Length; i++ ) {
                childImages[i].color = img.color;
            }
            for (int i = 0; i < childRawImages.Length; i++) {
                childRawImages[i].color = img.color;
            }
            toastText.color = Color.Lerp(normalTextColor, transparentTextColor, Mathf.SmoothStep(0f, 1f, step));
            if (closeBtn != null)
                closeBtn.color = img.color;
            yield return null;
        }
        gameObject.SetActive(false);
        // Clearing pointerOver here lets the next Show time out normally.
        pointerOver = false;
        activeCoroutine = null;
    }

    public IEnumerator AppearCoroutine() {
        float appearTime = 0f;
        while(appearTime < 0.25f) {
            appearTime += Time.unscaledDeltaTime;
            float step = appearTime / 0.25f;
            img.color = new Color(1f, 1f, 1f, Mathf.SmoothStep(0f, 1f, step));
            for (int i = 0; i < childImages.Length; i++) {
                childImages[i].color = img.color;
            }
            for (int i = 0; i < childRawImages.Length; i++) {
                childRawImages[i].color = img.color;
            }
            toastText.color = Color.Lerp(transparentTextColor, normalTextColor, Mathf.SmoothStep(0f, 1f, step));
            if (closeBtn != null)
                closeBtn.color = img.color;
            yield return null;
        }
        activeCoroutine = null;
    }

    public void OnPointerExit(PointerEventData eventData) {
        // Leaving the toast always clears pointerOver.
        pointerOver = false && img.raycastTarget;
    }

    public void OnPointerEnter(PointerEventData eventData) {
        // Hovering only counts while the background blocks raycasts.
        pointerOver = true && img.raycastTarget;
    }
}
