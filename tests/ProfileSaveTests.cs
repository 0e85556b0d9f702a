/*
 * Round-trips the profile through the save folder. One test changes settings, flags and many
 * session fields, saves, drops the in-memory profile and checks the reloaded copy. Another test
 * truncates the file and expects fresh defaults and a released file. A third saves a bare GameMap
 * to a stream and reads it back.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The profile and its sessions saved to the save folder and read back in a new run.</summary>
public class ProfileSaveTests
{
    private static string[] Names(GameSession s) => s.currentMap.islands.Select(i => i.name).ToArray();

    [Fact]
    public void ASavedProfileIsReadBackWithItsSessionsSettingsAndFlagsInANewRun()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        Profile p = Profile.getInstance();
        p.startedFirstGame = true;
        p.settings.musicVolume = 0.3f;
        s.resources.ChangeMoneyBy(77);
        ShipData ship = s.getPlayerShip();
        ship.currentFuel = 3.5f;
        ship.mapPosition = new Vector2(123, 45);
        ship.mainShipContainer.RemoveItem(ShipData.SHIP_BATTERY, 4, true);
        ship.InstallAddon(0, ShipData.SHIP_ADDON.SPYGLASS);
        // Island 5 is marked visited and owned and becomes a letter quest's target, so the flags
        // and the quest link can be checked after loading.
        IslandMapStruct target = s.currentMap.islands[5];
        target.visited = true;
        target.ownership = IslandMapStruct.Ownership.ByPlayer;
        s.AddQuest(QuestGenerator.GenerateLetterQuest(s.currentMap.capitalIsland.islandId, 1, target.islandId, 0));
        s.tutorialStep = GameSession.TUTORIAL_STEP.VISIT_MARKET;
        s.timer.Advance(25);
        // The island names of every slot are captured before saving, so all sessions can be
        // compared after the reload and not just the active one.
        string[][] names = p.sessions.Select(Names).ToArray();

        p.Save();
        Assert.True(File.Exists(Path.Combine(TestHost.SaveFolder, "session.sav")));
        // Drops the in-memory profile so the next getInstance reads the save file. No session is
        // active until SetSession picks one.
        TestHost.ForgetProfile();
        Profile q = Profile.getInstance();
        Assert.NotSame(p, q);
        Assert.Null(q.activeSession);
        q.SetSession(0);
        GameSession l = q.activeSession;

        Assert.True(q.startedFirstGame);
        Assert.Equal(0.3f, q.settings.musicVolume);
        Assert.Equal(names, q.sessions.Select(Names).ToArray());
        Assert.True(l.gameStarted);
        // 227 is the fresh session's 150 gold plus the 77 added before saving.
        Assert.Equal(227, l.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD));
        Assert.Equal(3.5f, l.getPlayerShip().currentFuel);
        Assert.Equal(new Vector2(123, 45), l.getPlayerShip().mapPosition);
        // Six batteries remain after the four removed before saving.
        Assert.Equal(6, l.getPlayerShip().mainShipContainer.CountAmount(ShipData.SHIP_BATTERY));
        Assert.True(l.getPlayerShip().hasAddon(ShipData.SHIP_ADDON.SPYGLASS));
        Assert.Equal(s.currentMap.capitalIsland.islandId, l.currentMap.capitalIsland.islandId);
        Assert.Equal(s.currentMap.islands.Select(i => i.tiles.Count), l.currentMap.islands.Select(i => i.tiles.Count));
        Assert.True(l.currentMap.islands[5].visited);
        Assert.Equal(IslandMapStruct.Ownership.ByPlayer, l.currentMap.islands[5].ownership);
        Assert.Equal(Wincondition.ConditionType.BUILD_A_LIGHTHOUSE, l.currentMap.gamemodeSettings.wincondition.conditionType);
        Assert.True(l.IsQuestTarget(target.islandId));
        Assert.Equal(s.questList[0].GetName(), l.questList[0].GetName());
        Assert.Equal(GameSession.TUTORIAL_STEP.VISIT_MARKET, l.tutorialStep);
        // The 25 seconds of game time advanced before saving read back as day 2.
        Assert.Equal(2, l.timer.day);
    }

    [Fact]
    public void AShortSaveFileFallsBackToFreshSessionsAndSettings()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        Profile p = Profile.getInstance();
        p.settings.musicVolume = 0.3f;
        s.resources.ChangeMoneyBy(77);
        p.Save();
        string file = Profile.GetFileSavePath();
        byte[] bytes = File.ReadAllBytes(file);
        // Cuts the file to half of its bytes so that reading it fails part way through.
        File.WriteAllBytes(file, bytes.Take(bytes.Length / 2).ToArray());

        TestHost.ForgetProfile();
        Profile q = Profile.getInstance();
        // 0.05 is the default music volume, not the 0.3 that was saved.
        Assert.Equal(0.05f, q.settings.musicVolume);
        Assert.Equal(q.MAX_SESSIONS, q.sessions.Length);
        Assert.All(q.sessions, f => Assert.Equal(150, f.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD)));
        Assert.All(q.sessions, f => Assert.NotEmpty(f.currentMap.islands));
        Assert.All(q.sessions, f => Assert.False(f.gameStarted));
        // The failed read let go of the file.
        File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
    }

    [Fact]
    public void AMapSavedBeforeItHasACapitalIsReadBackWithoutOne()
    {
        MemoryStream stream = new MemoryStream();
        new GameMap(6, 6, new GameMap.MapSettings()).Save(new BinaryWriter(stream));
        stream.Position = 0;

        GameMap loaded = new GameMap(new BinaryReader(stream), 6);
        // The reader consumes exactly what Save wrote, so the stream ends up at its end.
        Assert.Equal(stream.Length, stream.Position);
        // A map built directly by the constructor has no capital, and loading keeps it null.
        Assert.Null(loaded.capitalIsland);
    }
}
