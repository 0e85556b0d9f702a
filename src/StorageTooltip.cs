/*
 * Sets the header and additional-info text of a storage tooltip from two strings.
 */
using UnityEngine;
using TMPro;

public class StorageTooltip : MonoBehaviour
{
    public TextMeshProUGUI header;
    public TextMeshProUGUI additionalInfo;

    public void Set(string _header, string _additionalInfo) {
        header.text = _header;
        additionalInfo.text = _additionalInfo;
    }
}
