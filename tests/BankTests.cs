/*
 * Drives the bank through the island scene's menu and the world map's timer. It checks which
 * invest and withdraw options a given gold amount offers, how much gold moves each way, how a debt
 * is shown, and how interest compounds daily while the weekly rate is redrawn.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The bank: invest a tenth or half, withdraw, interest and the banking skill.</summary>
public class BankTests
{
    private static int Gold(GameSession s) => s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD);

    /// <summary>
    /// Fills the translated format with an amount, so options and labels are compared as the player
    /// reads them.
    /// </summary>
    private static string Text(string key, object arg) => string.Format(TranslationHandler.Translate(key), arg);

    [Fact]
    public void InvestingTakesTheShareOfGoldIntoTheBankAndWithdrawingPaysAllOfItBack()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandMapStruct island = IslandScene.IslandWith("ixnenex_bank");
        BankTileStruct bank = (BankTileStruct)island.GetFirstTileWithType("ixnenex_bank");
        s.islandId = island.islandId;
        IslandScene.SetGold(157);
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();

        scene.OpenMenu("ixnenex_bank");
        // Shares of 157 round down: a tenth is 15.7, offered as 15, and half is 78.5, offered as
        // 78.
        Assert.Equal(new[] { Text("invest_ten_percent", 15), Text("invest_fifty_percent", 78), TranslationHandler.Translate("cancel_interaction") }, scene.Options());
        scene.Press(Text("invest_ten_percent", 15));
        Assert.True(IslandScene.MenusClosed());
        // The investment is credited exactly the whole gold paid (15, not 15.7).
        Assert.Equal((142, 15.0), (Gold(s), bank.investment));

        scene.OpenMenu("ixnenex_bank");
        // With 142 gold left, half is 71, so 71 gold remain and the investment grows from 15 to
        // 86.
        scene.Press(Text("invest_fifty_percent", 71));
        Assert.True(IslandScene.MenusClosed());
        Assert.Equal((71, 86.0), (Gold(s), bank.investment));

        scene.OpenMenu("ixnenex_bank");
        Assert.Contains(Text("current_investment", 86), HarbourScene.Labels());
        // Withdrawing pays all 86 back onto the 71 held, which restores the starting 157.
        scene.Press(Text("withdraw_all", 86));
        Assert.True(IslandScene.MenusClosed());
        Assert.Equal((157, 0.0), (Gold(s), bank.investment));
    }

    [Fact]
    public void TenGoldOrLessCannotBeInvestedAndADebtIsShownWithNoWithdrawal()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandMapStruct island = IslandScene.IslandWith("ixnenex_bank");
        BankTileStruct bank = (BankTileStruct)island.GetFirstTileWithType("ixnenex_bank");
        s.islandId = island.islandId;
        IslandScene.SetGold(10);
        // With only 10 gold no invest option is offered, and the negative investment is shown as
        // 1000 owed with no withdraw option.
        bank.investment = -1000;
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();

        scene.OpenMenu("ixnenex_bank");
        Assert.Equal(new[] { TranslationHandler.Translate("cancel_interaction") }, scene.Options());
        Assert.Equal(new[] { TranslationHandler.Translate("need_more_gold"), Text("current_money_owed", 1000) }, HarbourScene.Labels());
    }

    [Fact]
    public void InterestIsAddedDailyAndTheWeeklyRateIsRaisedByTheBankingSkill()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        s.currentMap.ConnectToTimeEvents();
        BankTileStruct bank = (BankTileStruct)s.currentMap.getIslandsWithBuilding("ixnenex_bank")[0].GetFirstTileWithType("ixnenex_bank");
        bank.investment = 1000;
        bank.interestRate = 1.05f;
        s.captain.gameSkills.availableSkills[GameSkills.BANKING_SKILL_ID].level = 2;

        // Days 1-4 of the first week: a fifth of the rate's gain each day.
        s.timer.Advance(40.01f);
        // Advancing 40.01 passes four day boundaries 10 apart, so the gain compounds four times:
        // 1000 × 1.01⁴ ≈ 1040.60. The rate stays 1.05 until the week turns.
        Assert.Equal(1000 * System.Math.Pow(1.01, 4), bank.investment, 0.01);
        Assert.Equal(1.05f, bank.interestRate);

        // Each week's first day draws a new rate in [1.01, 1.05], plus 0.02 at banking level 2.
        List<float> rates = new List<float>();
        for (int week = 0; week < 20; week++)
        {
            double before = bank.investment;
            // The first step of 10 reaches the boundary at 50, the next week's first day. Each
            // later step of 50 spans a whole five-day week, so every recorded rate is a fresh
            // draw.
            s.timer.Advance(week == 0 ? 10 : 50);
            rates.Add(bank.interestRate);
            Assert.True(bank.investment > before);
        }
        // The 1e-5 margin keeps float rounding of the 0.02 bonus from failing the bounds.
        Assert.All(rates, r => Assert.InRange(r, BankTileStruct.MIN_RATE + 0.02f - 1e-5f, BankTileStruct.MAX_RATE + 0.02f + 1e-5f));
        Assert.True(rates.Distinct().Count() > 1);
    }
}
