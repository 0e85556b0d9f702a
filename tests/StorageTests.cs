// The storage building: goods move between the ship's hold and the storage; closing
// the exchange unlocks the ship bar again (src/StorageProcessor.cs, src/LocalMapScene.cs,
// src/ContainerControls.cs, src/ResourceSlotUI.cs).
using System.Reflection;
using UnityEngine;
using Xunit;
using static TradeScene;

public class StorageTests
{
    /// <summary>
    /// Finds the island's first storage tile and returns its inventory, the same container object
    /// the storage panel shows, so Panel can find that panel by it.
    /// </summary>
    private static ResourceContainer Storage(IslandMapStruct island) => ((StorageTileStruct)island.GetFirstTileWithType("ixnenex_storage")).inventory;

    /// <summary>Whether the ship bar's storage and crew panels may be opened (its L1/L2 buttons, which only Rewired can press).</summary>
    private static (bool, bool) ShipBarMode(IslandScene scene) =>
        ((bool)Field("canOpenStorage").GetValue(scene.controls.shipInfoMenu), (bool)Field("canOpenCrew").GetValue(scene.controls.shipInfoMenu));

    /// <summary>
    /// Both flags are private instance fields of ShipInfoMenu, so they are read by reflection.
    /// </summary>
    private static FieldInfo Field(string name) => typeof(ShipInfoMenu).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);

    [Fact]
    public void StorageExchangeMovesGoodsBothWaysAndClosingItUnlocksTheShipBarPanels()
    {
        TestHost.Fresh();
        IslandScene.Session();
        IslandMapStruct island = IslandScene.Own(IslandMapStruct.IslandType.Forest, "ixnenex_storage");
        // Hold slot 0 gets 3 wood and slot 1 gets 2 apples.
        SetHold(("res_wood", 3), ("res_apple", 2));
        IslandScene scene = TradeScene.Load();

        scene.OpenMenu("ixnenex_storage");
        scene.Press(TranslationHandler.Translate("start_item_exchange"));
        Assert.True(EngineLoop.RunUntil(() => Panel(Storage(island)) != null, 60));
        // While the exchange is open, the ship bar can open neither storage nor crew.
        Assert.Equal((false, false), ShipBarMode(scene));

        // Three presses move the wood one unit each. Then one apple goes in and storage slot 1
        // (that apple) comes back, so storage ends with 3 wood and 0 apples.
        Press(Hold(), 0, 3);
        Press(Hold(), 1);
        Press(Storage(island), 1);
        Assert.Equal((3, 0), (Storage(island).CountAmount("res_wood"), Storage(island).CountAmount("res_apple")));
        Assert.Equal((0, 2), (Hold().CountAmount("res_wood"), Hold().CountAmount("res_apple")));

        // Closing the storage panel also closes the hold panel and unlocks both bar panels.
        Panel(Storage(island)).CloseAction();
        Assert.True(IslandScene.MenusClosed());
        Assert.Null(Panel(Hold()));
        Assert.Equal((true, true), ShipBarMode(scene));
    }

    [Fact]
    public void GoodsThatDoNotFitStayWhereTheyWereWithANotice()
    {
        TestHost.Fresh();
        IslandScene.Session();
        IslandMapStruct island = IslandScene.Own(IslandMapStruct.IslandType.Forest, "ixnenex_storage");
        // Four kinds, one unit each, leave the storage no room for wood.
        foreach (string key in new[] { "res_stone", "res_sand", "res_iron", "res_gem" }) Storage(island).Add(key, 1, 10);
        // Three stacks of 20 wood and one of 30 apples leave the hold no room for the stone
        // either.
        SetHold(("res_wood", 20), ("res_wood", 20), ("res_wood", 20), ("res_apple", 30));
        // Opens the storage directly, without going through the tile menu.
        TradeScene.Load().local.OpenStorage(island.GetFirstTileWithType("ixnenex_storage").tileId, 0);

        Press(Hold(), 0);
        Assert.Equal(TranslationHandler.Translate("storage_container_full"), IslandScene.Toast());
        Press(Storage(island), 0);
        // Neither press moved anything: the hold still has 60 wood and the storage still has its
        // four items.
        Assert.Equal((60, 4), (Hold().CountAmount("res_wood"), Storage(island).ItemAmount()));
        Assert.Equal(1, Storage(island).CountAmount("res_stone"));
    }

    [Fact]
    public void ABlankSlotOnceShowingAnotherPanelsItemDoesNothingWhenPressed()
    {
        TestHost.Fresh();
        IslandScene.Session();
        IslandMapStruct island = IslandScene.Own(IslandMapStruct.IslandType.Forest, "ixnenex_storage");
        SetHold(("res_wood", 3));
        TradeScene.Load().local.OpenStorage(island.GetFirstTileWithType("ixnenex_storage").tileId, 0);

        // The hold's first slot, reused blank by the storage panel, as its Refresh does with a pooled slot.
        ResourceSlotUI slot = Panel(Hold()).GetSlot(0);
        // The storage panel's HideHint is passed as the blank slot's callback, as it would be for
        // a pooled slot.
        slot.InitBlank(Panel(Storage(island)).HideHint);
        slot.OnPress();
        slot.OnRightClick();
        Assert.Equal((3, 0), (Hold().CountAmount("res_wood"), Storage(island).ItemAmount()));
        // The right click marks nothing either.
        Assert.Empty(Profile.getInstance().activeSession.markedItems);
    }

    [Fact]
    public void AGamepadMarkOnABlankSlotPastTheStoredItemsDoesNothingAndOnAnItemMarksIt()
    {
        TestHost.Fresh();
        IslandScene.Session();
        IslandMapStruct island = IslandScene.Own(IslandMapStruct.IslandType.Forest, "ixnenex_storage");
        SetHold(("res_wood", 3));
        TradeScene.Load().local.OpenStorage(island.GetFirstTileWithType("ixnenex_storage").tileId, 0);

        // The storage is empty, so its mark lands on a blank slot and marks nothing; the hold's
        // first slot holds wood, so it is marked.
        Panel(Storage(island)).MarkAction();
        Assert.Empty(Profile.getInstance().activeSession.markedItems);
        Panel(Hold()).MarkAction();
        Assert.Equal(new[] { "res_wood" }, Profile.getInstance().activeSession.markedItems);
    }
}
