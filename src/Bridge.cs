/*
 * Clears the sprite, then after delay seconds enables the build animation through a DOTween
 * interval.
 */
using DG.Tweening;
using UnityEngine;

public class Bridge : MonoBehaviour
{
  public BasicAnimation buildAnimation;
  public SpriteRenderer sr;

  public void GradualAppear(float delay)
  {
    sr.sprite = null;
    DOTween.Sequence().AppendInterval(delay).OnComplete(() =>
    {
      buildAnimation.enabled = true;
    });
  }
}
