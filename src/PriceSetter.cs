/*
 * Drives a price-picking dialog. Init stores a price range, two callbacks and an index, sets the
 * slider and opens the menu. Each slider move goes through ChangedValue, which shows the
 * interpolated price and a demand bar that runs the opposite way. ValueConfirmed or ValueCancelled
 * then reports back through the matching callback with the stored index, and both close the menu.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PriceSetter : MonoBehaviour
{
    public TextMeshProUGUI valueText;
    public Slider priceSlider;
    public Image demandSlider;
    public Image resourceIcon;

    public GamepadMultiRowMenu menu;

    private int basePrice;

    public delegate void PriceSelected(int index, PriceSetting newSettings);

    private PriceSelected callback;
    private PriceSelected cancelCallback;

    private int index;

    private int minPrice;
    private int maxPrice;

    public struct PriceSetting {
        public string key;
        public int basePrice;
        public int salePrice;

        public float percentage;
        public float salePercentage;
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Interpolates linearly and rounds to the nearest whole price. With min 10, max 50 and
    /// percentage 0.25 this gives 10 + round(40 * 0.25) = 20.
    /// </summary>
    private int calculateNewPrice(int minP, int maxP, float percentage) {
        return minP + (int)Mathf.Round((maxP - minP) * percentage);
    }

    public void ChangedValue(float newVal) {
        // The demand bar shrinks as the price rises, so a slider value of 0.25 fills it to 0.75.
        demandSlider.fillAmount = 1f - newVal;
        valueText.text = (calculateNewPrice(minPrice, maxPrice, newVal)).ToString();
    }

    public void Init(float basePercentage, int _minPrice, int _maxPrice, int _index, Sprite _iconImage, PriceSelected _priceConfirmCallback, PriceSelected _priceCancelCallback) {
        minPrice = _minPrice;
        maxPrice = _maxPrice;
        priceSlider.value = basePercentage;
        callback = _priceConfirmCallback;
        cancelCallback = _priceCancelCallback;
        // This is the integer midpoint of the range, so it truncates: min 10 and max 25 give 17.
        basePrice = (_maxPrice + _minPrice) / 2;
        index = _index;
        ChangedValue(basePercentage);
        MenuManager.AttemptOpen(menu, false);
        resourceIcon.sprite = _iconImage;
    }

    public void ValueConfirmed() {
        if(callback != null) {
            PriceSetting s = new PriceSetting();
            s.basePrice = basePrice;
            s.percentage = priceSlider.value;
            s.salePrice = calculateNewPrice(minPrice, maxPrice, s.percentage);
            // This is the inverse of the slider, clamped to between 0.1 and 0.95. A slider value
            // of 0.02 gives 0.95, and 0.97 gives 0.1.
            s.salePercentage =  Mathf.Min(0.95f, Mathf.Max(1f - s.percentage, 0.1f));
            callback(index, s);
        }
        MenuManager.AttemptClose(menu);
    }

    public void ValueCancelled() {
        if (cancelCallback != null) {
            // Cancel passes a default PriceSetting, with every number zero and a null key.
            cancelCallback(index, new PriceSetting());
        }
        MenuManager.AttemptClose(menu);
    }
}
