/*
 * On each new day that the building can operate, it crafts medicine and then apple juice into the
 * inventory of the first storage building on its island. Each product has its own switch, and both
 * switches are saved after the base tile fields.
 */
using System.IO;
using UnityEngine;

public class AlchemistTileStruct : IslandTileStruct
{

    public bool appleJuiceProductionOn = true;

    public bool medicineProductionOn = true;

    public AlchemistTileStruct()
    {

    }

    public AlchemistTileStruct(string _buildingType, int _buildingLevel, int _islandId)
        : base(_buildingType, _buildingLevel, _islandId, 1)
    {

    }


    /// <summary>
    /// Reads the switches in the order Save writes them, so the two methods must change together or
    /// later fields are misread.
    /// </summary>
    public override void Load(BinaryReader reader, int saveVer)
    {
        base.Load(reader, saveVer);
        appleJuiceProductionOn = reader.ReadBoolean();
        medicineProductionOn = reader.ReadBoolean();
    }


    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(appleJuiceProductionOn);
        writer.Write(medicineProductionOn);
    }


    public override void NewDay(int dayNum)
    {             
        if(canOperate())
        {         

            GameSession session = Profile.getInstance().activeSession;

            StorageTileStruct storage = session.currentMap.islands[islandId].GetFirstTileWithType(STORAGE_IDENTIFICATOR) as StorageTileStruct;

            if (storage != null)
            {
                if (medicineProductionOn)
                {
                    // Each batch asks for buildingLevel + 1 units, so a level 0 alchemist crafts 1
                    // of each. With no storage building nothing is crafted.
                    CraftResource("res_medicine", buildingLevel + 1, storage.inventory);            
                }

                if (appleJuiceProductionOn)
                {
                    CraftResource("res_apple_juice", buildingLevel + 1, storage.inventory);                    
                }
            }
        }
    }
}
