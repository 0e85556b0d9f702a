/*
 * Holds audio volumes and screen mode, defaulting to the current screen, and serves them to the
 * music handler; Save and Load use the same field order and ignore the version.
 */
using UnityEngine;
using System.IO;

public class Settings : MusicHandler.MusicInterface
{
	public float soundVolume;
	public float musicVolume;
	public bool fullScreenMode;
	public int screenW;
	public int screenH;

	public Settings()
	{
		soundVolume = 1f;
		musicVolume = 0.05f;
		fullScreenMode = Screen.fullScreen;
		screenW = Screen.width;
		screenH = Screen.height;
	}

	public float getMusicVolume()
	{
		return musicVolume;
	}

	public float getSoundVolume()
	{
		return soundVolume;
	}

	public bool isMusicOn()
	{
		// Volumes at or below 0.01 count as off, so tiny nonzero volumes still read as muted.
		return musicVolume > 0.01f;
	}

	public bool isSoundOn()
	{
		return soundVolume > 0.01f;
	}

	public void Save(BinaryWriter writer)
	{
		writer.Write(soundVolume);
		writer.Write(musicVolume);
		writer.Write(screenW);
		writer.Write(screenH);
		writer.Write(fullScreenMode);
	}

	public void Load(BinaryReader reader, int saveVer)
	{
		soundVolume = reader.ReadSingle();
		musicVolume = reader.ReadSingle();
		screenW = reader.ReadInt32();
		screenH = reader.ReadInt32();
		fullScreenMode = reader.ReadBoolean();
	}
}
