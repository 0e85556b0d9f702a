// Unity's part for the island scene's menus that IslandScene leaves out and the harbour jobs open:
// the quest offer window, the ship purchase menu and the ship module menu, made blank and inactive
// as the scene holds them, assigned to the loaded scene's fields.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class HarbourScene
{
    /// <summary>The texts of the building menu's labels (options shown without an action), top to bottom.</summary>
    public static string[] Labels() => BuildingInteractionMenu.activeMenu.menuContainer.GetComponentsInChildren<TextMeshProUGUI>()
        .Where(t => t.transform.parent.GetComponent<BuildingOptionUI>() == null).Select(t => t.text).ToArray();

    /// <summary>The quest offer window, as LocalMapScene.questWindow.</summary>
    public static QuestOfferWindow QuestWindow(IslandScene scene)
    {
        GameObject o = Host.UI("QuestOfferWindow", scene.canvas);
        o.SetActive(false);
        QuestOfferWindow w = scene.local.questWindow = o.AddComponent<QuestOfferWindow>();
        w.questMenu = Host.Menu("QuestMenu", o, 2);
        w.questDisplay = QuestData(w.questMenu.gameObject);
        w.acceptMask = Host.UI("AcceptMask", w.questMenu.gameObject).transform as RectTransform;
        w.declineMask = Host.UI("DeclineMask", w.questMenu.gameObject).transform as RectTransform;
        return w;
    }

    /// <summary>A quest's name, description and rewards, as the offer window and the quest log show them.</summary>
    public static QuestDataDisplay QuestData(GameObject parent)
    {
        QuestDataDisplay d = Host.UI("QuestData", parent).AddComponent<QuestDataDisplay>();
        d.questName = Text("Name", d.gameObject);
        d.description = Text("Description", d.gameObject);
        d.reward = Text("Gold", d.gameObject);
        d.ticketReward = Text("Tickets", d.gameObject);
        return d;
    }

    /// <summary>The ship purchase menu, as the scene controls' shipPurchaseMenu.</summary>
    public static ShipPurchaseMenu PurchaseMenu(IslandScene scene)
    {
        GameObject o = Host.UI("ShipPurchaseMenu", scene.canvas);
        o.SetActive(false);
        ShipPurchaseMenu m = scene.controls.shipPurchaseMenu = o.AddComponent<ShipPurchaseMenu>();
        m.canvas = scene.canvas.GetComponent<Canvas>();
        m.shipMenu = IslandScene.Menu("ShipMenu", o);
        m.shipImage = Host.UI("Ship", o).AddComponent<Image>();
        ShipStatsDisplay stats = m.shipStatsDisplay = Host.UI("Stats", o).AddComponent<ShipStatsDisplay>();
        stats.shipSize = Text("Size", stats.gameObject);
        stats.maxShipFuel = Text("Fuel", stats.gameObject);
        stats.fuelConsumption = Text("Consumption", stats.gameObject);
        stats.storageSize = Text("Storage", stats.gameObject);
        stats.necessaryCrewSize = Text("Crew", stats.gameObject);
        stats.maxCrewSize = Text("MaxCrew", stats.gameObject);
        stats.maxUpgradeSlots = Text("Slots", stats.gameObject);
        stats.goldCost = Text("Price", stats.gameObject);
        return m;
    }

    /// <summary>The ship module menu, as the scene controls' shipUpgradeMenu, with its slot and module button prefabs.</summary>
    public static ShipModuleUpgradeMenu UpgradeMenu(IslandScene scene)
    {
        GameObject o = Host.UI("ShipModuleUpgradeMenu", scene.canvas);
        o.SetActive(false);
        ShipModuleUpgradeMenu m = scene.controls.shipUpgradeMenu = o.AddComponent<ShipModuleUpgradeMenu>();
        m.canvas = scene.canvas.GetComponent<Canvas>();
        m.shipImage = Host.UI("Ship", o).AddComponent<Image>();
        m.slotMenu = IslandScene.Menu("Slots", o);
        m.moduleMenu = IslandScene.Menu("Modules", o);
        m.moduleMenu.gameObject.SetActive(false);

        GameObject slot = Button("Slot", scene.prefabs);
        ExistingPartButton part = slot.AddComponent<ExistingPartButton>();
        part.partImage = Host.UI("Part", slot).AddComponent<Image>();
        part.barFill = Host.UI("Fill", Host.UI("Bar", slot)).AddComponent<Image>();
        m.slotPrefab = slot;
        GameObject module = Button("Module", scene.prefabs);
        UpgradePartButton upgrade = module.AddComponent<UpgradePartButton>();
        upgrade.upgradeName = Text("Name", module);
        upgrade.upgradeImage = Host.UI("Icon", module).AddComponent<Image>();
        m.modulePrefab = module;
        return m;
    }

    /// <summary>The slot buttons of the open module menu, left to right (the last one is the way out).</summary>
    public static MultirowMenuButton[] Slots(ShipModuleUpgradeMenu m) => m.slotMenu.GetComponentsInChildren<MultirowMenuButton>();

    /// <summary>The module buttons of the open module list, top to bottom.</summary>
    public static UpgradePartButton[] Modules(ShipModuleUpgradeMenu m) => m.moduleMenu.GetComponentsInChildren<UpgradePartButton>();

    /// <summary>Runs frames past the dialog's input delay and presses its yes button.</summary>
    public static void ConfirmDialog()
    {
        EngineLoop.RunFrames(30);
        ModalMenu.currentMenu.Confirm();
    }

    private static TextMeshProUGUI Text(string name, GameObject parent) => Host.UI(name, parent).AddComponent<TextMeshProUGUI>();

    private static GameObject Button(string name, GameObject parent)
    {
        GameObject o = Host.UI(name, parent);
        o.AddComponent<Image>();
        o.AddComponent<Button>();
        o.AddComponent<MultirowMenuButton>();
        return o;
    }
}
