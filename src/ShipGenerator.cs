/*
 * Produces ship stats for ships offered for sale. GenerateShip sets crew, fuel use, slots and base
 * price per ship type, rolls storage and fuel within that type's range, then derives maintenance
 * and the final price from those rolls. GenerateShipsForSale calls it in a fixed type sequence to
 * fill an array of the requested length.
 */
using System.Collections.Generic;
using UnityEngine;


public static class ShipGenerator
{
    public static ShipData GenerateShip(ShipData.SHIP_TYPE shipType)
    {
        int storageCapacity = 0;
        int crew = 0;
        int optimalCrew = 0;
        int maxCrew = 0;
        int maintenanceCost = 0;
        float fuelConsumption = 0;
        float maxFuel = 0;
        int addonSlots = 0;
        int price = 0;

        // The enum's underlying value scales the price surcharge below.
        short multiplier = (short)shipType;

        // Every type gets the same speed of 30.
        float speed = 30;

        switch (shipType)
        {
            case ShipData.SHIP_TYPE.VERY_SMOL:
                storageCapacity = 4;
                crew = 1;
                optimalCrew = 2;
                maxCrew = 5;
                fuelConsumption = 0.5f;
                maxFuel = 5;
                price = 100;
                addonSlots = 1;
                break;
            case ShipData.SHIP_TYPE.SMOL:
                // Integer Random.Range excludes the upper bound, so SMOL gets 6 to 8 storage slots
                // and 25 to 34 fuel.
                storageCapacity = UnityEngine.Random.Range(6, 9);
                optimalCrew = 4;
                maxCrew = 7;
                fuelConsumption = 0.75f;
                maxFuel = Mathf.Round(UnityEngine.Random.Range(25, 35));
                addonSlots = 2;
                price = 400;
                break;
            case ShipData.SHIP_TYPE.MEDIUM:
                // MEDIUM rolls 10 or 11 storage and 100 to 110 fuel, and LARGE and YUGE below
                // follow the same exclusive upper bound.
                storageCapacity = UnityEngine.Random.Range(10, 12);
                fuelConsumption = 1f;
                maxFuel = Mathf.Round(UnityEngine.Random.Range(100, 111));
                optimalCrew = 5;
                maxCrew = 10;
                price = 1300;
                addonSlots = 3;
                break;
            case ShipData.SHIP_TYPE.LARGE:
                storageCapacity = UnityEngine.Random.Range(15, 18);
                fuelConsumption = 1.25f;
                maxFuel = Mathf.Round(UnityEngine.Random.Range(250, 276));
                optimalCrew = 20;
                maxCrew = 40;
                price = 3000;
                addonSlots = 4;
                break;
            case ShipData.SHIP_TYPE.YUGE:
                storageCapacity = UnityEngine.Random.Range(20, 25);
                fuelConsumption = 1.5f;
                maxFuel = Mathf.Round(UnityEngine.Random.Range(500, 551));
                optimalCrew = 50;
                maxCrew = 100;
                price = 8000;
                addonSlots = 5;
                break;
        }

        // Maintenance comes from storage slots and max crew. VERY_SMOL: 4 * 3 + 5 = 17.
        maintenanceCost = storageCapacity * 3 + maxCrew;

        // Fuel and storage add to the base price, scaled by the type's value: a SMOL with 30 fuel
        // and 7 slots costs 400 + 100 times that value.
        price += ((int)maxFuel + storageCapacity * 10) * multiplier;

        return new ShipData(shipType, storageCapacity, crew, optimalCrew, maxCrew, maintenanceCost, 0, maxFuel, fuelConsumption, addonSlots, price, speed);
    }


    public static ShipData[] GenerateShipsForSale(int amount)
    {
        ShipData[] data = new ShipData[amount];

        List<ShipData> generated = new List<ShipData>();

        // Positions 2 and 3 are LARGE and YUGE, and the other positions alternate SMOL on even and
        // MEDIUM on odd. An amount of 4 yields SMOL, MEDIUM, LARGE, YUGE.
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

        // Copies the list into an array of exactly amount entries.
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = generated[i];
        }

        return data;
    }
}
