/*
 * Slides a building-name banner in by tweening its anchored Y to 0, and out by tweening it to 80,
 * over 0.25 seconds each.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class CurrentBuildingInfoDisplay : MonoBehaviour
{
    public RectTransform rt;
    public TextMeshProUGUI title;
    void Awake()
    {
        
    }

    public void Open(string _name)
    {
        // Killing the running tween keeps an earlier open or close from fighting this one.
        rt.DOKill();
        rt.DOAnchorPosY(0, 0.25f).SetEase(Ease.InSine);
        title.text = _name;
    }
    public void Close()
    {
        rt.DOKill();
        rt.DOAnchorPosY(80, 0.25f).SetEase(Ease.OutSine);
    }
}
