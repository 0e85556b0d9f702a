/*
 * On Awake, loads a sprite for each default ship from the ships folder under Resources by its
 * path, and logs each ship whose sprite fails to load.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipLoader : MonoBehaviour
{
    public ShipStruct[] defaultShips;

    [System.Serializable]
    public class ShipStruct
    {
        public string shipName;
        public string shipSpritePath;
        public Sprite shipSprite;
    }
    private List<ShipStruct> possibleShips;

    public void InitShip(ShipStruct ship)
    {
        // Resources.Load returns null when no Sprite exists at that path, which leaves shipSprite
        // null.
        ship.shipSprite = Resources.Load<Sprite>("ships/" + ship.shipSpritePath);
        if (ship.shipSprite == null)
        {
            Debug.Log("Failed to load ship:" + ship.shipSpritePath);
        }
    }


    public void InitShips()
    {
        possibleShips = new List<ShipStruct>();

        for (int i = 0; i < defaultShips.Length; i++)
            InitShip(defaultShips[i]);
    }

    void Awake()
    {
        InitShips();
    }


}
