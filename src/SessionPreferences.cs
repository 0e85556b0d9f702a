/*
 * Holds three open-or-closed flags for the bottom ship panels; Save and the reading constructor
 * handle them in the same order, and the version argument is unused.
 */
using System.IO;

public class SessionPreferences
{
	public bool bottomShipMenuOpen = false;
	public bool bottomShipStorageOpen = false;
	public bool bottomShipCrewOpen = false;

	public SessionPreferences()
	{
	
	}

	public SessionPreferences(BinaryReader reader, int loadedSaveVer)
	{
		bottomShipMenuOpen = reader.ReadBoolean();
		bottomShipStorageOpen = reader.ReadBoolean();
		bottomShipCrewOpen = reader.ReadBoolean();
	}

	public void Save(BinaryWriter writer)
	{
		writer.Write(bottomShipMenuOpen);
		writer.Write(bottomShipStorageOpen);
		writer.Write(bottomShipCrewOpen);
	}
}
