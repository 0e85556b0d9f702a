/*
 * Holder that shows one pooled info panel at a given spot; Hide gives the panel set by the last
 * Show back to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;





public class GenericInfoDisplay : MonoBehaviour{

    # region NEWSTUFF
    public GameObject shownInfo;

    public void Show(GameObject _info, Vector2 anchoredPos)
    {
        gameObject.SetActive(true);

        shownInfo = _info;
        // The holder takes the panel's size and the panel sits at half of it, so a 200x100 panel
        // is placed at (100,50).
        shownInfo.transform.SetParent(transform);
        (transform as RectTransform).sizeDelta = (shownInfo.transform as RectTransform).sizeDelta;
        (shownInfo.transform as RectTransform).anchoredPosition = (transform as RectTransform).sizeDelta / 2;
        (transform as RectTransform).anchoredPosition = anchoredPos;

        // The info keeps unit scale inside the holder, so it shows at whatever scale the holder has.
        shownInfo.transform.localScale = Vector3.one;
    }
    public void Hide()
    {
        transform.DetachChildren();
        IxnenexPoolManager.Return(shownInfo);
        gameObject.SetActive(false);
    }
    #endregion
}
