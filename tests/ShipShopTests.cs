/*
 * These tests cover buying ships at a shipwright and the shipwrights' delivery quests.
 * AtTheShipShop docks the session at the first island with a ship shop and sets its first offer to
 * 1000. The price the player pays then depends on the shipwright faction's relationship tier. A
 * purchase goes from the shop option through the purchase menu and a confirm dialog. It swaps in
 * the new ship, takes the gold and reloads the island scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The ship shop: buy a ship at the shipwright's price; the shipwright's quests.</summary>
public class ShipShopTests
{
    private static int Gold(GameSession s) => s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD);

    /// <summary>Docked at the first island with a ship shop, its first ship priced 1000.</summary>
    private static ShipVendorTileStruct AtTheShipShop(GameSession s)
    {
        IslandMapStruct island = IslandScene.IslandWith("ixnenex_shipshop");
        s.islandId = island.islandId;
        ShipVendorTileStruct shop = (ShipVendorTileStruct)island.GetFirstTileWithType("ixnenex_shipshop");
        // A fixed price of 1000 makes the discount and gold arithmetic below exact.
        shop.availableShipList[0].shipPrice = 1000;
        return shop;
    }

    private static FactionRelationship.Faction Shipwrights(GameSession s) => s.currentMap.factions.availableFactions["ixnenex_shipshop"];

    [Fact]
    public void BuyingAShipReplacesThePlayersShipForItsPriceAndReloadsTheIsland()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        ShipData offer = AtTheShipShop(s).availableShipList[0];
        // The wood added to the old ship's hold is checked later in the new ship.
        s.getPlayerShip().mainShipContainer.Add("res_wood", 3, 20);
        IslandScene.SetGold(1200);
        IslandScene.FollowSceneLoads();
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        ShipPurchaseMenu menu = HarbourScene.PurchaseMenu(scene);
        EngineLoop.Frame();

        scene.OpenMenu("ixnenex_shipshop");
        scene.Press(TranslationHandler.Translate("start_ship_purchase"));
        Assert.True(EngineLoop.RunUntil(() => menu.shipMenu.interactable, 120));
        menu.ConfirmPurchase();
        Assert.Equal(string.Format(TranslationHandler.Translate("purchase_ship_message"), 1000), ModalMenu.currentMenu.desc.text);
        HarbourScene.ConfirmDialog();

        ShipData ship = s.getPlayerShip();
        // 1200 gold minus the 1000 price leaves 200.
        Assert.Equal(200, Gold(s));
        // The new ship takes its type, crew capacity and slot count from the offer and starts with
        // half of the offer's maximum fuel.
        Assert.Equal((offer.shipType, offer.maxCrew, offer.addonSlotAmount, offer.maxFuel / 2), (ship.shipType, ship.maxCrew, ship.addonSlotAmount, ship.currentFuel));
        // Crew is expected to be 2, and the 3 wood from the old hold is in the new hold.
        Assert.Equal((2, 3), (ship.crew, ship.mainShipContainer.CountAmount("res_wood")));
        Assert.True(EngineLoop.RunUntil(() => IslandScene.current != scene, 180));
    }

    [Fact]
    public void TheShipwrightsSecondTierTakesThirtyPercentOffTheFirstFifteenAndTheBuyerMustAffordThePrice()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        ShipVendorTileStruct shop = AtTheShipShop(s);
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        ShipPurchaseMenu menu = HarbourScene.PurchaseMenu(scene);
        EngineLoop.Frame();
        scene.local.OpenShipStore(shop.tileId);

        foreach ((int tier, int price) in new[] { (2, 700), (1, 850), (0, 1000) })
        {
            Shipwrights(s).relationshipLevel = tier;
            menu.Refresh();
            // The second format argument is the percent off: 100 - 700 / 10 = 30 at tier 2, 100 -
            // 850 / 10 = 15 at tier 1, and 0 at tier 0.
            Assert.Equal(string.Format(TranslationHandler.Translate("price_x_off"), price, 100 - price / 10), menu.shipStatsDisplay.goldCost.text);
        }

        Shipwrights(s).relationshipLevel = 1;
        IslandScene.SetGold(849);
        menu.ConfirmPurchase();
        // With 849 gold, one short of the tier 1 price of 850, the purchase is refused with a
        // toast and no dialog opens.
        Assert.Equal(TranslationHandler.Translate("cant_afford_ship"), IslandScene.Toast());
        Assert.False(ModalMenu.currentMenu.gameObject.activeInHierarchy);
        IslandScene.SetGold(850);
        menu.ConfirmPurchase();
        HarbourScene.ConfirmDialog();
        Assert.Equal(0, Gold(s));
        // Exactly 850 is enough and leaves 0 gold. The ship records the discounted price it was
        // bought for.
        Assert.Equal(850, s.getPlayerShip().shipPrice);
    }

    [Fact]
    public void TheShipwrightsAskForThirtyWoodAtTierZeroFiftyLumberAtTierOneAndNothingAbove()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        // Each tier in the loop uses a different island's shop, so the quest is proposed afresh
        // for that tier.
        IslandTileStruct[] shops = s.currentMap.getIslandsWithBuilding("ixnenex_shipshop").Select(i => i.GetFirstTileWithType("ixnenex_shipshop")).ToArray();
        string order = TranslationHandler.Translate("resource_delivery_order");

        // A shipyard on another island proposes anew, for the tier reached by then.
        foreach ((int tier, string item, int amount) in new[] { (0, "res_wood", 30), (1, "res_lumber", 50), (2, null, 0) })
        {
            Shipwrights(s).relationshipLevel = tier;
            s.islandId = shops[tier].islandId;
            BuildingProcessor.BuildingInteractor shop = BuildingProcessorFactory.GetTileProcessor(shops[tier]);
            QuestGenerator.FetchQuest quest = ShipShopProcessor.proposedQuest as QuestGenerator.FetchQuest;
            Assert.Equal(item != null, shop.getBuildingOptions().options.Any(o => o.name == order));
            // Tier 0 asks for 30 wood and tier 1 for 50 lumber. At tier 2, no order option is
            // offered and no quest is proposed, and the null check keeps CountAmount from being
            // called with a null key.
            Assert.Equal(amount, quest == null ? 0 : quest.requiredItems.CountAmount(item));
            // A proposed quest names the island it was proposed on as its origin.
            Assert.True(quest == null || quest.originIslandId == s.islandId);
        }
    }
}
