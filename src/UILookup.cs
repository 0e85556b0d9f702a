/*
 * Maps ship add-on values to icon sprites through an array filled in the inspector. Awake sets a
 * static instance so other code can look icons up.
 */
using UnityEngine;

public class UILookup : MonoBehaviour
{
    public static UILookup instance;

    [System.Serializable]
    public struct ShipModuleSprite {
        public ShipData.SHIP_ADDON addon;
        public Sprite sprite;
    }
    public ShipModuleSprite[] moduleSprites;

    /// <summary>
    /// Searches the array in order and returns the first matching sprite, or null when the add-on
    /// has no entry.
    /// </summary>
    public Sprite GetModuleIcon(ShipData.SHIP_ADDON addon) {
        for ( int a = 0; a < moduleSprites.Length; a++ ) {
            if(moduleSprites[a].addon == addon) {
                return moduleSprites[a].sprite;
            }
        }
        return null;
    }

    private void Awake() {
        instance = this;
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
