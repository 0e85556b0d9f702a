/*
 * Keeps a day counter that each new day lowers by one until it reaches zero, and saves it as a
 * 16-bit value after the base tile fields.
 */
using System.IO;

public class CarrotTileStruct : IslandTileStruct {
    public const int RELOAD_TIME = 3;
    public short daysLeft;
        
    public CarrotTileStruct()
    {
    }

    public CarrotTileStruct(string _buildingType, int _buildingLevel, int _islandId) :
        base(_buildingType, _buildingLevel, _islandId, 0)
    {
        daysLeft = 0;
    }
    

    public override void NewDay(int dayNum)
    {       
        // This check keeps the counter from going below zero.
        if(daysLeft > 0)
        {
            daysLeft--;
        }
    }

    public override void Load(BinaryReader reader, int saveVer)
    {
        base.Load(reader, saveVer);
        daysLeft = reader.ReadInt16();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(daysLeft);
    }
}
