/*
 * Sets up a purchasable forest island priced at 200 gold, gives the player a chosen amount of gold
 * and opens island management, which shows a yes/no modal. The tests then confirm that modal. With
 * 250 gold the price is taken, the island becomes the player's and the bar's manage button changes
 * sprite. With 199 gold a toast refuses the purchase and neither gold nor ownership changes.
 */
using UnityEngine;
using Xunit;

public class IslandPurchaseTests
{
    /// <summary>Visits a forest island for sale (price 200) with that much gold and asks to buy it.</summary>
    private static IslandScene OfferForestFor(int gold)
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        // The island must be chosen before Load, because the scene is built for whatever
        // session.islandId points at when Load runs.
        s.islandId = IslandScene.Island(i => i.islandType == IslandMapStruct.IslandType.Forest
            && i.ownership == IslandMapStruct.Ownership.Purchasable).islandId;
        IslandScene.SetGold(gold);
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        scene.controls.OpenIslandManagement();
        // These thirty frames let the management modal finish opening before the tests read
        // ModalMenu.currentMenu.
        EngineLoop.RunFrames(30);
        return scene;
    }

    [Fact]
    public void ConfirmingThePurchaseTakesThePriceAndHandsTheIslandToThePlayer()
    {
        IslandScene scene = OfferForestFor(250);
        GameSession s = Profile.getInstance().activeSession;
        Assert.Equal(string.Format(TranslationHandler.Translate("purchase_island_message"), 200), ModalMenu.currentMenu.desc.text);

        ModalMenu.currentMenu.Confirm();
        // 250 minus the price of 200 leaves 50.
        Assert.Equal(50, s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD));
        Assert.Equal(IslandMapStruct.Ownership.ByPlayer, s.currentMap.islands[s.islandId].ownership);
        BottomActionMenu bar = scene.controls.bottomActionMenu;
        // The bar's sprites are separate instances, so comparing by reference shows the button
        // switched to the manage sprite rather than the buy sprite.
        Assert.Same(bar.manageIslandSprite, bar.manageIslandButton.image.sprite);
    }

    [Fact]
    public void WithoutEnoughGoldThePurchaseIsRefusedAndNothingChanges()
    {
        OfferForestFor(199);
        GameSession s = Profile.getInstance().activeSession;
        ModalMenu.currentMenu.Confirm();
        Assert.Equal(TranslationHandler.Translate("cant_afford_to_purchase_this_island"), IslandScene.Toast());
        // 199 is one short of the price of 200, and the refusal leaves that amount untouched.
        Assert.Equal(199, s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD));
        Assert.Equal(IslandMapStruct.Ownership.Purchasable, s.currentMap.islands[s.islandId].ownership);
    }
}
