/*
 * Checks the in-game clock and the world map's weekly cycle. The tests cover the day and month
 * messages, daily production, the bill panel that freezes time, the gold that is taken only when
 * the panel closes, and the defeat with its single bank bailout. FastForwardToTheBill turns
 * fast-forward on until the new-week panel is active (up to 1600 frames), turns it off, and runs
 * 30 frames so the panel settles. Tests change the session after WorldMapScene.NewGame and before
 * WorldMapScene.Load, so the map starts from the changed state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Days and weeks on the world map, the weekly bill and the defeat check.</summary>
public class GameTimeTests
{
    private static int Gold(GameSession s) => s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD);

    /// <summary>Fast-forwards the world map until the week's bill opens and has slid in.</summary>
    private static void FastForwardToTheBill()
    {
        // Fast-forward stays on only until the bill appears. Turning it off before the 30 settling
        // frames keeps those frames at normal speed.
        WorldMapScene.mapWindow.FFEnable();
        Assert.True(EngineLoop.RunUntil(() => WorldMapScene.newWeekDisplay.gameObject.activeInHierarchy, 1600));
        WorldMapScene.mapWindow.FFDisable();
        EngineLoop.RunFrames(30);
    }

    [Fact]
    public void ADayIsTenSecondsAWeekFiveDaysAndAMonthFourWeeks()
    {
        TestHost.Fresh();
        InGameTimer timer = WorldMapScene.NewGame().timer;
        MessageRecorder r = new MessageRecorder();
        // The recorder keeps every message sent on the day channel, in order, so the whole
        // sequence can be compared at once.
        SingletonTemplate<ObserverEngine>.instance.AddListener(InGameTimer.TIMER_DAY_CHANNEL, r);

        // Skipping a day at the very start of a day still starts the next one.
        timer.AdvanceByDay();
        Assert.Single(r.messages);
        // AdvanceByDay gave day 1, and 190.01 more seconds at 10 seconds a day give 19 more. That
        // makes twenty day messages whose index runs 1, 2, 3, 4, 0 and repeats, then one month
        // message once four five-day weeks have passed. The extra 0.01 ensures the last boundary
        // is crossed.
        timer.Advance(190.01f);
        List<string> expected = Enumerable.Range(1, 20).Select(d => "IN_GAME_TIMER_NEW_DAY " + d % 5).ToList();
        expected.Add("IN_GAME_TIMER_NEW_MONTH 1");
        Assert.Equal(expected, r.messages.Select(m => m.key + " " + m.data[0]));
    }

    [Fact]
    public void AWeekOnTheWorldMapRunsDailyProductionAndEndsWithABillTakenWhenThePanelCloses()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        IslandMapStruct owned = s.currentMap.islands.First(i => i.islandType == IslandMapStruct.IslandType.Forest);
        owned.ownership = IslandMapStruct.Ownership.ByPlayer;
        StorageTileStruct storage = new StorageTileStruct("ixnenex_storage", 0, owned.islandId);
        owned.AddTile(storage);
        LumberjackTileStruct lumberjack = new LumberjackTileStruct("ixnenex_lumberjack", 0, owned.islandId);
        // The lumberjack is fully staffed so that it produces during the week.
        lumberjack.peopleAssigned = lumberjack.peopleToOperate;
        owned.AddTile(lumberjack);
        WorldMapScene.Load();
        EngineLoop.Frame();

        FastForwardToTheBill();
        // A five-day week leaves 5 wood in the new storage, and UI effects have been spawned for
        // it.
        Assert.Equal(5, storage.inventory.CountAmount("res_wood"));
        Assert.True(EffectDirector.activeDirector.uiEffectHolder.transform.childCount > 0);

        // Crew 2 x 5, ship upkeep 17, the owned island 2 + 3 per worker.
        NewWeekDisplay bill = WorldMapScene.newWeekDisplay;
        Assert.Equal(string.Format(TranslationHandler.Translate("crew_costs"), -10), bill.crewSalaries.text);
        Assert.Equal(string.Format(TranslationHandler.Translate("ship_costs"), -17), bill.maintenanceFees.text);
        Assert.Equal(string.Format(TranslationHandler.Translate("base_maintenance"), -8), bill.baseMaintenanceFees.text);
        // 150 − 10 − 17 − 8 = 115 is shown, but the gold is still 150 and time is frozen while the
        // panel is open.
        Assert.Equal(string.Format(TranslationHandler.Translate("remaining_money"), 115), bill.remainingBalance.text);
        Assert.Equal(150, Gold(s));
        Assert.Equal(0f, Time.timeScale);

        bill.Close();
        EngineLoop.RunFrames(30);
        // Closing the panel takes the bill and lets time run again. The balance stays positive, so
        // no defeat follows.
        Assert.Equal(115, Gold(s));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(bill.gameObject.activeInHierarchy);
        Assert.False(WorldMapScene.defeatMenu.gameObject.activeInHierarchy);
    }

    [Fact]
    public void GoldBelowZeroAfterTheBillIsADefeatThatTheBankBailsOutOnce()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        // The starting gold is cut by 130 so the coming bill pushes it below zero.
        s.resources.ChangeMoneyBy(-130);
        WorldMapScene.Load();
        EngineLoop.Frame();
        FastForwardToTheBill();
        WorldMapScene.newWeekDisplay.Close();
        EngineLoop.RunFrames(30);

        // 20 - 27 = -7: the bank lends 500 and is owed twice that.
        DefeatMenu defeat = WorldMapScene.defeatMenu;
        Assert.True(defeat.gameObject.activeInHierarchy);
        // −7 + 500 = 493 gold after the loan.
        Assert.Equal(493, Gold(s));
        Assert.Equal(string.Format(TranslationHandler.Translate("defeat_message_bank_loan"), 1000), defeat.defeatMessage.text);

        // With the bank owed, the next loss ends the game.
        s.resources.ChangeMoneyBy(-500);
        // Checks for a loss directly rather than waiting for the next week. 493 − 500 = −7, and
        // this time no loan is added.
        WorldMapScene.mapWindow.CheckForLoss();
        Assert.Equal(-7, Gold(s));
        Assert.Equal(TranslationHandler.Translate("defeat_message"), defeat.defeatMessage.text);
    }
}
