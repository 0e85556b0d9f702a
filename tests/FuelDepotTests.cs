/*
 * Drives the capital island's fuel depot menu and checks the gold, the fuel and the offered
 * options after each press. AtTheDepot prepares the depot before the scene loads: it sets the
 * price to 3 gold, empties the tank, sets the gold, loads the island scene, runs one frame and
 * opens the depot menu. Each test first calls TestHost.Fresh and then IslandScene.Session, so the
 * session it edits is the one the scene loads. Achievements are read straight from the Steamworks
 * stub's private static set.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The fuel depot: refuel fully, half or with all the gold; bankruptcy.</summary>
public class FuelDepotTests
{
    /// <summary>
    /// Reads the non-public static "achievements" field by reflection, so a test can clear the set
    /// and then see exactly what was unlocked. If the field is absent, GetField returns null and
    /// the GetValue call throws.
    /// </summary>
    private static HashSet<string> SteamAchievements() => (HashSet<string>)typeof(Steamworks.SteamUserStats)
        .GetField("achievements", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    private static int Gold(GameSession s) => s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD);

    /// <summary>
    /// Builds the expected label the same way the menu does, from a translated template and one
    /// argument. For example, Text("action_refuel", 15) is the full-tank option at 5 units × 3
    /// gold.
    /// </summary>
    private static string Text(string key, object arg) => string.Format(TranslationHandler.Translate(key), arg);

    /// <summary>The capital's depot selling at 3 gold a unit, the 5-unit tank empty, the island scene loaded.</summary>
    private static IslandScene AtTheDepot(GameSession s, int gold)
    {
        ((FuelDepotTileStruct)s.currentMap.capitalIsland.GetFirstTileWithType("ixnenex_fueldepot")).costPerFuel = 3;
        s.getPlayerShip().currentFuel = 0;
        IslandScene.SetGold(gold);
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        scene.OpenMenu("ixnenex_fueldepot");
        return scene;
    }

    [Fact]
    public void RefuelingFillsTheTankForItsPriceAndAFullTankIsNotRefuelled()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandScene scene = AtTheDepot(s, 100);

        // Full tank: 5 units × 3 = 15 gold. Half tank: 2.5 × 3 = 7.5, shown as 8.
        Assert.Equal(new[] { Text("action_refuel", 15), Text("action_refuel_half", 8), TranslationHandler.Translate("cancel_interaction") }, scene.Options());
        scene.Press(Text("action_refuel", 15));
        Assert.True(IslandScene.MenusClosed());
        // 100 − 15 = 85 gold is left, and the tank holds 5.
        Assert.Equal((85, 5f), (Gold(s), s.getPlayerShip().currentFuel));

        scene.OpenMenu("ixnenex_fueldepot");
        // With a full tank, only a label and the cancel option remain.
        Assert.Equal(new[] { TranslationHandler.Translate("already_full_fuel") }, HarbourScene.Labels());
        Assert.Equal(new[] { TranslationHandler.Translate("cancel_interaction") }, scene.Options());
    }

    [Fact]
    public void HalfATankCostsHalfThePriceRoundedAndAFullTankTooDearIsRefusedWithoutTheFuelingAchievement()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandScene scene = AtTheDepot(s, 10);
        // The set is cleared so that only an unlock caused by this test can show up.
        SteamAchievements().Clear();

        // 10 gold is short of 15, so the press closes the menu but leaves gold and fuel unchanged
        // and unlocks nothing.
        scene.Press(Text("action_refuel", 15));
        Assert.True(IslandScene.MenusClosed());
        Assert.Equal((10, 0f), (Gold(s), s.getPlayerShip().currentFuel));
        Assert.Empty(SteamAchievements());

        scene.OpenMenu("ixnenex_fueldepot");
        scene.Press(Text("action_refuel_half", 8));
        Assert.True(IslandScene.MenusClosed());
        // 10 − 8 = 2 gold, and 2.5 units of fuel are added. Only this purchase unlocks the fueling
        // achievement.
        Assert.Equal((2, 2.5f), (Gold(s), s.getPlayerShip().currentFuel));
        Assert.Equal(new[] { "achievement_ship_fueled" }, SteamAchievements());
    }

    [Fact]
    public void WithGoldForUpToHalfATankAllYouCanBuysWholeUnitsAndKeepsTheChange()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandScene scene = AtTheDepot(s, 8);

        // With 8 gold, the same as the half price, neither the full nor the half option is
        // offered, only the all-you-can option.
        Assert.Equal(new[] { TranslationHandler.Translate("action_refuel_all_you_can"), TranslationHandler.Translate("cancel_interaction") }, scene.Options());
        scene.Press(TranslationHandler.Translate("action_refuel_all_you_can"));
        Assert.True(IslandScene.MenusClosed());
        // 8 gold buys ⌊8 / 3⌋ = 2 whole units for 6 gold, which leaves 2 gold.
        Assert.Equal((2, 2f), (Gold(s), s.getPlayerShip().currentFuel));
    }

    [Fact]
    public void DryAndUnableToPayForAUnitThePlayerDeclaresBankruptcyAndTheBankSavingsBailHimOut()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        // The first island with a bank is used, and its savings are set to 2000 so the bailout can
        // be paid from them.
        BankTileStruct bank = (BankTileStruct)s.currentMap.getIslandsWithBuilding("ixnenex_bank")[0].GetFirstTileWithType("ixnenex_bank");
        bank.investment = 2000;
        IslandScene scene = AtTheDepot(s, 2);

        // 2 gold cannot buy a single unit at 3, so the only way out offered is bankruptcy, shown
        // with the number 8.
        Assert.Equal(new[] { Text("action_declare_bankrupcy", 8), TranslationHandler.Translate("cancel_interaction") }, scene.Options());
        scene.Press(Text("action_declare_bankrupcy", 8));

        // GAME_DEFEAT: the bank lends 500 and takes twice that from the savings, so nothing is owed.
        DefeatMenu defeat = Object.FindObjectOfType<MajorGameEvents>().defeatMenu;
        // Waits up to 120 frames for the defeat menu to become active.
        Assert.True(EngineLoop.RunUntil(() => defeat.gameObject.activeInHierarchy, 120));
        // 2 + 500 = 502 gold, and 2000 − 1000 leaves 1000 invested.
        Assert.Equal((502, 1000.0), (Gold(s), bank.investment));
        Assert.Equal(TranslationHandler.Translate("defeat_message_bank_loan_ok"), defeat.defeatMessage.text);
    }
}
