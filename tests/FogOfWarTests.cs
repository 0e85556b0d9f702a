/*
 * Checks the world map's fog. The reveal map appears when the map is first shown and covers it,
 * sailing reveals just the cells near the ship's path, the spyglass widens sight to 60, and
 * revealed cells survive a profile save and reload.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The world map's fog, revealed by the ship and saved with the session.</summary>
public class FogOfWarTests
{
    private static Vector2 Ship => WorldMapScene.mapWindow.shipImage.rectTransform.anchoredPosition;

    // Distance from a cell's centre to the segment the ship sailed.
    private static float Distance(FogOfWar.RevealMap m, int cell, Vector2 a, Vector2 b)
    {
        // Cell indices run row by row: with w 10, cell 23 is column 3, row 2, and its centre lies
        // at (3.5, 2.5) cells scaled by CELL_SIZE.
        Vector2 c = new Vector2((cell % m.w + 0.5f) * FogOfWar.CELL_SIZE, (cell / m.w + 0.5f) * FogOfWar.CELL_SIZE);
        Vector2 ab = b - a;
        float len2 = ab.x * ab.x + ab.y * ab.y;
        // Projects the centre onto the segment and clamps it to the segment's ends. A zero-length
        // segment gives t 0, which is the distance to a.
        float t = len2 == 0 ? 0 : Mathf.Clamp01(((c.x - a.x) * ab.x + (c.y - a.y) * ab.y) / len2);
        return Vector2.Distance(c, a + ab * t);
    }

    private static void AssertRevealedExactlyWithin(FogOfWar.RevealMap m, Vector2 from, Vector2 to, int sight)
    {
        for (int i = 0; i < m.revealed.Length; i++)
        {
            float d = Distance(m, i, from, to);
            // Cells at a distance between sight - 1 and sight are not checked either way.
            if (d <= sight - 1) Assert.True(m.revealed[i], "cell " + i + " within sight is hidden");
            if (d > sight) Assert.False(m.revealed[i], "cell " + i + " out of sight is revealed");
        }
    }

    [Fact]
    public void ShowingTheMapGivesTheSessionARevealMapAndSailingRevealsTheCellsWithinSightOnly()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        Assert.Null(s.currentMap.revealMap);
        WorldMapScene.Load();
        EngineLoop.Frame();
        FogOfWar.RevealMap m = s.currentMap.revealMap;
        Assert.NotNull(m);
        Assert.True(m.w * FogOfWar.CELL_SIZE >= s.currentMap.mapW && m.h * FogOfWar.CELL_SIZE >= s.currentMap.mapH);

        Vector2 start = Ship;
        Vector2 end = start + new Vector2(100, -40);
        WorldMapScene.ClickMap(end);
        // Allows up to 300 frames for the ship to come within one unit of the clicked point.
        Assert.True(EngineLoop.RunUntil(() => Vector2.Distance(Ship, end) < 1, 300));
        EngineLoop.Frame();
        AssertRevealedExactlyWithin(m, start, Ship, WorldMapScene.SHIP_SIGHT);
    }

    [Fact]
    public void TheSpyglassWidensTheShipsSight()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        s.getPlayerShip().InstallAddon(0, ShipData.SHIP_ADDON.SPYGLASS);
        WorldMapScene.Load();
        EngineLoop.RunFrames(2);
        Assert.Equal(60, WorldMapScene.mapWindow.shipImage.GetComponent<Revealer>().sight);
        // From and to are the same point, so the check covers a disc of radius 60 round the ship.
        AssertRevealedExactlyWithin(s.currentMap.revealMap, Ship, Ship, 60);
    }

    [Fact]
    public void WhatWasRevealedIsSavedWithTheSessionAndTheFogGoesOnFromItAfterLoading()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        WorldMapScene.Load();
        EngineLoop.Frame();
        Vector2 end = Ship + new Vector2(-80, 0);
        WorldMapScene.ClickMap(end);
        Assert.True(EngineLoop.RunUntil(() => Vector2.Distance(Ship, end) < 1, 300));
        // A copy of the cells seen so far, kept for comparing with what is read back after the
        // reload.
        bool[] seen = (bool[])s.currentMap.revealMap.revealed.Clone();

        EngineLoop.Reset(); // leaving the game: the world map saves the profile as it goes
        TestHost.ForgetProfile();
        WorldMapScene.AwakeResourceLoader();
        Profile.getInstance().SetSession(0);
        FogOfWar.RevealMap loaded = Profile.getInstance().activeSession.currentMap.revealMap;
        Assert.Equal(seen, loaded.revealed);

        WorldMapScene.Load();
        EngineLoop.RunFrames(2);
        // After the world map loads again, it keeps the loaded reveal map object rather than
        // creating a new one.
        Assert.Same(loaded, Profile.getInstance().activeSession.currentMap.revealMap);
        Assert.Equal(seen, loaded.revealed);
    }
}
