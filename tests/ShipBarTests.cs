// The ship bar: fuel, module slots, the hold and the crew, opened by R1 or its button
// (src/ShipInfoMenu.cs, src/HumanDisplayUI.cs, src/FuelInfoDisplay.cs).
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TradeScene;

public class ShipBarTests
{
    /// <summary>The island scene's ship bar with its texts, button, hold panel and module slot prefab (the crew panel is the scene's).</summary>
    private static ShipInfoMenu LoadShipBar(IslandScene scene)
    {
        ShipInfoMenu bar = scene.controls.shipInfoMenu;
        // The bar's texts and toggle are created as children of the bar, and the tests read back
        // the values the bar writes into them.
        bar.fuelIndicatorExplanation = Ui<TextMeshProUGUI>("Fuel", bar.gameObject);
        bar.fuelConsumptionExplanation = Ui<TextMeshProUGUI>("Consumption", bar.gameObject);
        bar.toggleButtonImage = Ui<Image>("Toggle", bar.gameObject).gameObject.AddComponent<Button>();
        // Two separate sprites let the asserts tell the open state from the closed one by
        // reference.
        bar.openMenuSprite = new Sprite(16, 16);
        bar.closeMenuSprite = new Sprite(16, 16);
        // The hold panel is a copy of the scene's container prefab. It starts hidden until
        // ToggleStorage shows it.
        bar.storage = Object.Instantiate(scene.controls.containerControls.normalContainerPrefab, bar.transform).GetComponent<ResourceContainerUI>();
        bar.storage.gameObject.SetActive(false);
        // The module slot prefab lives under the scene's prefabs and carries an icon image and a
        // fill image for durability.
        ExistingPartButton slot = Ui<ExistingPartButton>("ModuleSlot", scene.prefabs);
        slot.partImage = slot.gameObject.AddComponent<Image>();
        slot.barFill = Ui<Image>("Fill", Ui("Bar", slot.gameObject));
        bar.slotPrefab = slot.gameObject;
        return bar;
    }

    [Fact]
    public void ShipBarShowsFuelModulesHoldAndCrewAndRecordsWhichPanelsAreOpen()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        ShipData ship = s.getPlayerShip();
        ship.maxFuel = 4;
        // Fuel 2.5 of 4 is expected as "2.5/4.0", with one decimal on each side. The module's 0.75
        // durability is expected as the fill of its bar.
        ship.currentFuel = 2.5f;
        ship.crew = 3;
        ship.addonSlots[0] = new ShipData.ShipAddonSlot(ShipData.SHIP_ADDON.IRON_PICKAXES, 0.75f);
        IslandScene scene = TradeScene.Load();
        ShipInfoMenu bar = LoadShipBar(scene);

        bar.Toggle();
        Assert.True(EngineLoop.RunUntil(() => bar.isOpen, 60));
        Assert.Equal("2.5/4.0", bar.fuelIndicatorExplanation.text);
        ExistingPartButton module = bar.GetComponentInChildren<ExistingPartButton>();
        Assert.Equal((UILookup.instance.GetModuleIcon(ShipData.SHIP_ADDON.IRON_PICKAXES), 0.75f), (module.partImage.sprite, module.barFill.fillAmount));
        Assert.Same(bar.closeMenuSprite, bar.toggleButtonImage.image.sprite);

        bar.ToggleStorage();
        bar.ToggleHumanDisplay();
        Assert.Same(ship.mainShipContainer, bar.storage.currentContainer);
        // The hold panel shows the ship's main container with one active slot per unit of its
        // capacity.
        Assert.Equal(ship.mainShipContainer.storageCapacity, bar.storage.activeSlots.Count);
        Assert.Equal(new[] { "3", "2", "5" }, new[] { bar.humanDisplay.crewOnBoard.text, bar.humanDisplay.crewNeeded.text, bar.humanDisplay.crewMax.text });
        SessionPreferences shown = s.preferences;
        // Opening each panel records it in the session preferences, which a later scene reads
        // back.
        Assert.Equal((true, true, true), (shown.bottomShipMenuOpen, shown.bottomShipStorageOpen, shown.bottomShipCrewOpen));

        bar.Toggle();
        // Closing the bar hides both panels at once. isOpen turns false only after the wait that
        // follows.
        Assert.False(bar.storage.isActiveAndEnabled || bar.humanDisplay.isActiveAndEnabled);
        Assert.True(EngineLoop.RunUntil(() => !bar.isOpen, 60));
        // Closing also clears all three recorded flags, and the toggle shows the open sprite
        // again.
        Assert.Equal((false, false, false), (shown.bottomShipMenuOpen, shown.bottomShipStorageOpen, shown.bottomShipCrewOpen));
        Assert.Same(bar.openMenuSprite, bar.toggleButtonImage.image.sprite);
    }

    [Fact]
    public void TheOpenCrewPanelShowsEachSailorHiredAtAHouseAtOnce()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandScene scene = HouseTests.AtTheHouse(s, 100);
        ShipInfoMenu bar = LoadShipBar(scene);
        bar.Toggle();
        Assert.True(EngineLoop.RunUntil(() => bar.isOpen, 60));
        bar.ToggleHumanDisplay();

        // Each hire updates the open crew panel right away, without reopening it: first to 3 and
        // then to 5.
        scene.OpenMenu("ixnenex_house");
        scene.Press(scene.Options()[1]);
        Assert.Equal("3", bar.humanDisplay.crewOnBoard.text);
        scene.Press(scene.Options()[0]);
        Assert.Equal("5", bar.humanDisplay.crewOnBoard.text);
    }

    [Fact]
    public void ShipBarReopensWithThePanelsLeftOpenWhenTheNextSceneStarts()
    {
        TestHost.Fresh();
        SessionPreferences left = IslandScene.Session().preferences;
        // Setting the flags before the scene loads stands in for panels left open in an earlier
        // scene.
        left.bottomShipMenuOpen = left.bottomShipStorageOpen = left.bottomShipCrewOpen = true;
        ShipInfoMenu bar = LoadShipBar(IslandScene.Load(tutorialOver: true));

        Assert.True(EngineLoop.RunUntil(() => bar.isOpen, 60));
        Assert.True(bar.storage.isActiveAndEnabled && bar.humanDisplay.isActiveAndEnabled);
    }

    [Fact]
    public void FuelMessagesUpdateTheBarAndTheGaugeWhichFillsAfterADelayUnlessInstantOrOvertakenByADropAndDrawingMoreThanIsLeftEmptiesTheTank()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        ShipData ship = s.getPlayerShip();
        ship.maxFuel = ship.currentFuel = 4;
        IslandScene scene = TradeScene.Load();
        ShipInfoMenu bar = LoadShipBar(scene);
        GameObject o = Ui("FuelInfoDisplay", scene.canvas);
        // The gauge's object stays inactive until its text and fill are assigned, and only then is
        // it activated.
        o.SetActive(false);
        FuelInfoDisplay gauge = o.AddComponent<FuelInfoDisplay>();
        gauge.displayText = Ui<TextMeshProUGUI>("Text", o);
        gauge.fillImage = Ui<Image>("Fill", o);
        o.SetActive(true);
        bar.Show(ship);

        // A drop from 4 to 2 updates the number and the fill (2 / 4 = 0.5) at once.
        ship.RemoveFuel(2);
        Assert.Equal(("2", 0.5f), (gauge.displayText.text, gauge.fillImage.fillAmount));
        Assert.Equal("2.0/4.0", bar.fuelIndicatorExplanation.text);

        // An increase updates the number at once. The fill stays at 0.5 for at least 50 frames and
        // then reaches 3 / 4 = 0.75.
        ship.AddFuel(1);
        Assert.Equal("3", gauge.displayText.text);
        EngineLoop.RunFrames(50);
        Assert.Equal(0.5f, gauge.fillImage.fillAmount);
        Assert.True(EngineLoop.RunUntil(() => gauge.fillImage.fillAmount == 0.75f, 60));
        // Passing true fills the gauge without the delay.
        ship.AddFuel(1, true);
        Assert.Equal(1f, gauge.fillImage.fillAmount);
        Assert.Equal("4.0/4.0", bar.fuelIndicatorExplanation.text);

        // A drop within the delay cancels the fill still pending from the increase before it.
        Assert.True(ship.RemoveFuel(2));
        ship.AddFuel(1);
        ship.RemoveFuel(2);
        EngineLoop.RunFrames(120);
        Assert.Equal(0.25f, gauge.fillImage.fillAmount);
        // Drawing 2 with 1 left returns false but still empties the tank, so the gauge and the bar
        // show zero.
        Assert.False(ship.RemoveFuel(2));
        Assert.Equal(("0", 0f), (gauge.displayText.text, gauge.fillImage.fillAmount));
        Assert.Equal("0.0/4.0", bar.fuelIndicatorExplanation.text);
    }
}
