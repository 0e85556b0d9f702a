/*
 * Keeps one lazily created profile holding the settings, a fixed row of session slots and the
 * active session, and stores them in one binary save file. The first access starts the Steam API
 * if it can, then loads the file; a failed load is replaced by fresh defaults. Saving writes a
 * version number, two flags, the language, the settings and each session in slot order, and
 * loading reads them back in that order, using the stored version to skip fields older files lack.
 */
using System;
using System.IO;
using UnityEngine;

public class Profile
{
	public static readonly string SAVE_FILE_NAME = "session";
	public static readonly string SAVE_FILE_PATH = Application.persistentDataPath + "/" + SAVE_FILE_NAME + ".sav";
	private static Profile profileInstance;
	public int MAX_SESSIONS = 3;
	public bool startedFirstGame = false;
	public bool islandPurchaseTipShown = false;
	public Settings settings;
	public GameSession activeSession;
	private int loadedSaveVer;
	public GameSession[] sessions;

	/// <summary>
	/// Save format versions in ascending order; each names the first version containing the data it
	/// mentions, and readers compare the stored version against these.
	/// </summary>
	public struct Version
	{
		public const int BASE = 0;
		public const int FIRST_LAUNCH_MARKER_ADDED = 1;
		public const int EXTRA_TUTORIAL_SETTINGS_ADDED = 2;
		public const int COMMON_GUILD_FACTION = 3;
		public const int MARKED_ITEM_LIST = 4;
		public const int INFINITE_PLAY = 5;
		public const int GUILD_TICKETS = 6;
	}
	private const int CURRENT_SAVE_FILE_VERSION = 6;

	private bool saveInProgress = false;
	private float lastSaveTime = -100f;
	private const float SAVE_SAFETY_INTERVAL = 5;

	public SteamWrapper steamWrapper;

	/// <summary>
	/// Steam is optional: when either start-up check fails, steamWrapper stays null and loading
	/// still runs.
	/// </summary>
	private Profile()
	{
		steamWrapper = null;
		if (Steamworks.SteamAPI.Init())
		{
			if (SteamManager.Initialized)
			{
				Debug.Log("Steam API initialized");
				steamWrapper = new SteamWrapper();
			}
			else
				Debug.Log("Failed To Initialize Steam API");
		}
		else
			Debug.Log("Failed To Load Steam API");

		PerformLoad();
	}

	public static Profile getInstance()
	{
		if (profileInstance == null)
		{
			profileInstance = new Profile();
		}
		return profileInstance;
	}
	
	private void PerformLoad()
    {
	      // Objects must exist before Load, because LoadData fills the existing settings and
	      // sessions in place; the second Reset discards values a failed read left half-updated.
	      Reset();

		bool loadSuccess = false;

		loadSuccess = Load();

		if (!loadSuccess)
			Reset();
    }

	private void makeBackup()
	{
		if (!hasSaveFile())
			return;

		int backupVersion = 1;
		string fileExtension = ".bak";
		// Picks the first free numbered name, e.g. with session.sav1.bak and session.sav2.bak
		// present the copy goes to session.sav3.bak.
		while( File.Exists(SAVE_FILE_PATH + backupVersion.ToString() + fileExtension) )
		{
			backupVersion++;
		}
		File.Copy(SAVE_FILE_PATH, SAVE_FILE_PATH + backupVersion.ToString() + fileExtension);
	}

	private void initBaseData()
    {
		settings = new Settings();
    }

    public void Reset()
    {
		initBaseData();
		refreshSessions();
    }

	public void PrepareNewSession(int index, bool skipGeneration)
    {
		sessions[index] = new GameSession();
		sessions[index].init(skipGeneration);
		SetSession(index);
    }

	public void SetSession(int index)
    {
		Debug.Log("setting active session to " + index);
		this.activeSession = sessions[index];
    }

	private void refreshSessions()
    {
		// MAX_SESSIONS sets how many sessions are written and read, so a file only loads correctly
		// when written with the same count.
		sessions = new GameSession[MAX_SESSIONS];
		for(int i = 0; i < sessions.Length; i++)
        {
			sessions[i] = new GameSession();
			sessions[i].init(false);
        }
    }

	public void Save(bool force = false)
	{
		// SaveOnDesktop clears the flag on both its success and its error path.
		if (saveInProgress)
			return;

		lastSaveTime = Time.realtimeSinceStartup;
		saveInProgress = true;

		SaveOnDesktop();
	}

	public bool Load()
	{
		return LoadDesktop();
	}

	private bool hasSaveFile()
	{
		return File.Exists(GetFileSavePath());
	}

	private bool LoadDesktop()
	{
		bool success = false;
		try
		{
			if (hasSaveFile())
			{
				Debug.Log("Has save file, trying to read it");
				// The reader is closed also when a read partway through throws.
				using (BinaryReader reader = new BinaryReader(new FileStream(GetFileSavePath(), FileMode.Open)))
				{
					success = LoadData(reader);
					return success;
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log("Game loading error!" + e.Message + "\n" + e.StackTrace);
			Debug.Log(e.Message);
		}
		return false;
	}

	private void SaveOnDesktop()
	{
		try
		{
			// Overwrites the previous .old copy; on the first save there is no file to copy, so
			// the error is logged and saving continues.
			File.Copy(GetFileSavePath(), GetFileSavePath() + ".old", true);
		}
		catch (System.Exception)
		{
			Debug.Log("Could not make file backup to path: " + GetFileSavePath() + ".old");
		}

		try
		{
			using (BinaryWriter writer = new BinaryWriter(new FileStream(GetFileSavePath(), FileMode.Create), System.Text.Encoding.UTF8))
			{
				WriteGameData(writer);
			}
			saveInProgress = false;
		}
		catch (System.Exception e)
		{
			Debug.Log(e);
			saveInProgress = false;
		}
	}

	public static string GetFileSavePath()
	{
		return SAVE_FILE_PATH;
	}

	public static void Quit()
	{
		getInstance().Save(false);
		Application.Quit();
	}

	private void WriteGameData(BinaryWriter writer)
	{
		// Order must match LoadData field for field; the language value is read back there as a
		// string.
		writer.Write(CURRENT_SAVE_FILE_VERSION);
		writer.Write(this.startedFirstGame);
		writer.Write(TranslationHandler.getInstance().language);
		writer.Write(this.islandPurchaseTipShown);

		// Save settings
		settings.Save(writer);

		for (int i = 0; i < sessions.Length; i++)
        {
			sessions[i].Save(writer);
        }

		writer.Close();
	}

	private bool LoadData(BinaryReader reader)
    {
		loadedSaveVer = reader.ReadInt32();
		
		// Version 0 files have no started flag, so such players are treated as having started.
		if (loadedSaveVer == Profile.Version.BASE)
		{
			startedFirstGame = true;
		} else
			startedFirstGame = reader.ReadBoolean();
	

		string tmpLang = reader.ReadString();

		if (loadedSaveVer < Profile.Version.EXTRA_TUTORIAL_SETTINGS_ADDED)
		{
			islandPurchaseTipShown = false;
		}
		else
			islandPurchaseTipShown = reader.ReadBoolean();

		settings.Load(reader, loadedSaveVer);

		for (int i = 0; i < sessions.Length; i++)
        {
			sessions[i].Load(reader, loadedSaveVer);
        }

		// An empty language falls back to "en", and only "en" is applied here; other stored values
		// are read but not passed on.
		if (String.IsNullOrEmpty(tmpLang))
		{
			tmpLang = "en";
		}

		if (tmpLang == "en")
		{
			TranslationHandler.getInstance().SetLanguage("en");
		}

		reader.Close();

		return true;
	}
}
