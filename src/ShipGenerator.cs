using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Builds ships with stats by size class, plus the stock sold at ship vendors.
/// </summary>
public static class ShipGenerator
{
    public static ShipData GenerateShip(ShipData.SHIP_TYPE shipType)
    {
        int cannons = 0;
        int captainsLog = 0;
        int crewCapacity = 0;
        int inventorySpace = 0;
        int crewToOperate = 0;
        float armor = 0;
        float damage = 0;
        int levelNeeded = 0;
        int cost = 0;

        // The enum value scales the bonus part of the cost.
        short multiplier = (short)shipType;

        float hp = 30;

        switch (shipType)
        {
            case ShipData.SHIP_TYPE.VERY_SMOL:
                cannons = 4;
                captainsLog = 1;
                crewCapacity = 2;
                inventorySpace = 5;
                armor = 0.5f;
                damage = 5;
                cost = 100;
                levelNeeded = 1;
                break;
            case ShipData.SHIP_TYPE.SMOL:
                // Integer Random.Range excludes the upper bound, so SMOL gets 6 to 8 cannons and
                // 25 to 34 damage.
                cannons = UnityEngine.Random.Range(6, 9);
                crewCapacity = 4;
                inventorySpace = 7;
                armor = 0.75f;
                damage = Mathf.Round(UnityEngine.Random.Range(25, 35));
                levelNeeded = 2;
                cost = 400;
                break;
            case ShipData.SHIP_TYPE.MEDIUM:
                cannons = UnityEngine.Random.Range(10, 12);
                armor = 1f;
                damage = Mathf.Round(UnityEngine.Random.Range(100, 111));
                crewCapacity = 5;
                inventorySpace = 10;
                cost = 1300;
                levelNeeded = 3;
                break;
            case ShipData.SHIP_TYPE.LARGE:
                cannons = UnityEngine.Random.Range(15, 18);
                armor = 1.25f;
                damage = Mathf.Round(UnityEngine.Random.Range(250, 276));
                crewCapacity = 20;
                inventorySpace = 40;
                cost = 3000;
                levelNeeded = 4;
                break;
            case ShipData.SHIP_TYPE.YUGE:
                cannons = UnityEngine.Random.Range(20, 25);
                armor = 1.5f;
                damage = Mathf.Round(UnityEngine.Random.Range(500, 551));
                crewCapacity = 50;
                inventorySpace = 100;
                cost = 8000;
                levelNeeded = 5;
                break;
        }

        // Crew needed comes from cannons and inventory. VERY_SMOL: 4 * 3 + 5 = 17.
        crewToOperate = cannons * 3 + inventorySpace;

        // Extra cost, for example VERY_SMOL with value m: 100 + (5 + 40) * m.
        cost += ((int)damage + cannons * 10) * multiplier;

        ShipData data = new ShipData(shipType, cannons, captainsLog, crewCapacity, inventorySpace, crewToOperate, 0, damage, armor, levelNeeded, cost, hp);

        return data;
    }


    /// <summary>
    /// Stock order is SMOL, MEDIUM, LARGE, YUGE, then SMOL and MEDIUM alternating. Asking for 2
    /// gives SMOL and MEDIUM; asking for 4 adds LARGE and YUGE.
    /// </summary>
    public static ShipData[] GenerateShipsForSale(int amount)
    {
        ShipData[] data = new ShipData[amount];

        List<ShipData> generated = new List<ShipData>();

        for (int i = 0; i < amount; i++)
        {
            if (i == 2)
            {
                generated.Add(GenerateShip(ShipData.SHIP_TYPE.LARGE));
            }
            else if (i == 3)
            {
                generated.Add(GenerateShip(ShipData.SHIP_TYPE.YUGE));
            }
            else
            {
                switch (i % 2)
                {
                    case 0: generated.Add(GenerateShip(ShipData.SHIP_TYPE.SMOL));
                        break;
                    case 1: generated.Add(GenerateShip(ShipData.SHIP_TYPE.MEDIUM));
                        break;
                }
            }
        }

        for (int i = 0; i < data.Length; i++)
        {
            data[i] = generated[i];
        }

        return data;
    }
}
