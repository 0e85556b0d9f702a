using TMPro;
using UnityEngine;

public class LoadingIndicator : MonoBehaviour
{
	public static LoadingIndicator instance;

	public GameObject loadingIcon;

	public TextMeshProUGUI loadingText;

	public Canvas parentCanvas;

	public bool unscaledTime;

	private bool shouldHide;

	private float showTime;

	private bool posSet;

	private Vector2 basePos;

	public BasicAnimation targetAnim;

	private float[] SLIDE_TIMES = new float[] { 0.4f, 0.3f };

	private int slideIndex;

	/// <summary>
	/// The canvas is turned off while the icon and text change, then turned back on.
	/// </summary>
	public static void Show(string text = "", bool limitedShowTime = false)
	{
		if (instance != null)
		{
			if (!instance.posSet)
			{
				instance.posSet = true;
				// The base position is captured on first show so the bounce always offsets from
				// the same point.
				instance.basePos = (instance.transform as RectTransform).anchoredPosition;
			}
			instance.parentCanvas.enabled = false;
			instance.gameObject.SetActive(true);
			instance.loadingIcon.gameObject.SetActive(true);
			instance.loadingText.gameObject.SetActive(true);
			if (text != string.Empty)
			{
				instance.loadingText.text = text;
			}
			else
			{
				instance.loadingText.text = string.Empty;
			}
			// With a limited show time, a Hide call is deferred until one second of showing has
			// elapsed. A new showing drops a Hide still pending from the last one.
			instance.shouldHide = false;
			if (limitedShowTime)
			{
				instance.showTime = 1f;
			}
			instance.parentCanvas.enabled = true;
		}
	}

	public static void Hide()
	{
		if (instance != null)
		{
			if (instance.showTime <= 0f)
			{
				instance.loadingIcon.gameObject.SetActive(false);
				instance.loadingText.gameObject.SetActive(false);
			}
			else
			{
				instance.shouldHide = true;
			}
		}
	}

	private void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		gameObject.SetActive(false);
	}

	private void Update()
	{
		(transform as RectTransform).anchoredPosition = basePos + new Vector2(0f, 100f * Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup * 1.25f)));
		// The show time counts down from Show, so a deferred Hide waits only for what is left.
		if (unscaledTime)
		{
			showTime -= Time.unscaledDeltaTime;
		}
		else
		{
			showTime -= Time.deltaTime;
		}
		if (shouldHide && showTime <= 0f)
		{
			shouldHide = false;
			Hide();
		}
	}
}
