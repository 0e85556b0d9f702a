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
        GameObject o = Node("QuestOfferWindow", scene.canvas);
        o.SetActive(false);
        QuestOfferWindow w = scene.local.questWindow = o.AddComponent<QuestOfferWindow>();
        w.questMenu = Menu("QuestMenu", o);
        w.questDisplay = Node("QuestDisplay", o).AddComponent<QuestDataDisplay>();
        w.questDisplay.questName = Text("Name", w.questDisplay.gameObject);
        w.questDisplay.description = Text("Description", w.questDisplay.gameObject);
        w.questDisplay.reward = Text("Reward", w.questDisplay.gameObject);
        w.questDisplay.ticketReward = Text("Tickets", w.questDisplay.gameObject);
        w.acceptMask = Node("AcceptMask", o).transform as RectTransform;
        w.declineMask = Node("DeclineMask", o).transform as RectTransform;
        return w;
    }

    /// <summary>The ship purchase menu, as the scene controls' shipPurchaseMenu.</summary>
    public static ShipPurchaseMenu PurchaseMenu(IslandScene scene)
    {
        GameObject o = Node("ShipPurchaseMenu", scene.canvas);
        o.SetActive(false);
        ShipPurchaseMenu m = scene.controls.shipPurchaseMenu = o.AddComponent<ShipPurchaseMenu>();
        m.canvas = scene.canvas.GetComponent<Canvas>();
        m.shipMenu = Menu("ShipMenu", o);
        m.shipImage = Node("Ship", o).AddComponent<Image>();
        ShipStatsDisplay stats = m.shipStatsDisplay = Node("Stats", o).AddComponent<ShipStatsDisplay>();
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
        GameObject o = Node("ShipModuleUpgradeMenu", scene.canvas);
        o.SetActive(false);
        ShipModuleUpgradeMenu m = scene.controls.shipUpgradeMenu = o.AddComponent<ShipModuleUpgradeMenu>();
        m.canvas = scene.canvas.GetComponent<Canvas>();
        m.shipImage = Node("Ship", o).AddComponent<Image>();
        m.slotMenu = Menu("Slots", o);
        m.moduleMenu = Menu("Modules", o);
        m.moduleMenu.gameObject.SetActive(false);

        GameObject slot = Button("Slot", scene.prefabs);
        ExistingPartButton part = slot.AddComponent<ExistingPartButton>();
        part.partImage = Node("Part", slot).AddComponent<Image>();
        part.barFill = Node("Fill", Node("Bar", slot)).AddComponent<Image>();
        m.slotPrefab = slot;
        GameObject module = Button("Module", scene.prefabs);
        UpgradePartButton upgrade = module.AddComponent<UpgradePartButton>();
        upgrade.upgradeName = Text("Name", module);
        upgrade.upgradeImage = Node("Icon", module).AddComponent<Image>();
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

    private static GameObject Node(string name, GameObject parent)
    {
        GameObject o = new GameObject(name, typeof(RectTransform));
        o.transform.SetParent(parent.transform);
        return o;
    }

    private static TextMeshProUGUI Text(string name, GameObject parent) => Node(name, parent).AddComponent<TextMeshProUGUI>();

    private static GameObject Button(string name, GameObject parent)
    {
        GameObject o = Node(name, parent);
        o.AddComponent<Image>();
        o.AddComponent<Button>();
        o.AddComponent<MultirowMenuButton>();
        return o;
    }

    private static GamepadMultiRowMenu Menu(string name, GameObject parent)
    {
        GamepadMultiRowMenu menu = Node(name, parent).AddComponent<GamepadMultiRowMenu>();
        menu.selectionIndicator = Node("SelectionIndicator", menu.gameObject).transform as RectTransform;
        menu.selectionIndicator.gameObject.AddComponent<Selector>();
        return menu;
    }
}
