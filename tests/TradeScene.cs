// Helpers for the exchange panels of the island scene (trade post, market, storage): the panels
// show side by side, as the game's container prefab does, and are found by the container they show.
using System.Linq;
using UnityEngine;

public static class TradeScene
{
    /// <summary>The island scene of the current island, past the tutorial unless told, with its container panels kept visible while another takes input.</summary>
    public static IslandScene Load(bool tutorialOver = true)
    {
        IslandScene scene = IslandScene.Load(tutorialOver);
        EngineLoop.Frame();
        ContainerControls cc = scene.controls.containerControls;
        cc.normalContainerPrefab.GetComponent<GamepadMultiRowMenu>().hideOnMinimize = false;
        cc.exchangeContainerPrefab.GetComponent<GamepadMultiRowMenu>().hideOnMinimize = false;
        return scene;
    }

    /// <summary>The open panel showing that container, or null.</summary>
    public static ResourceContainerUI Panel(ResourceContainer shown) =>
        Object.FindObjectsOfType<ResourceContainerUI>().FirstOrDefault(u => u.currentContainer == shown);

    /// <summary>Presses the panel's slot as its button does, times over (one unit a press).</summary>
    public static void Press(ResourceContainer shown, int slot, int times = 1)
    {
        for (int i = 0; i < times; i++) Panel(shown).GetSlot(slot).OnPress();
    }

    public static ResourceContainer Hold() => Profile.getInstance().activeSession.getPlayerShip().mainShipContainer;

    /// <summary>Empties the ship's hold (a new ship carries batteries) and fills it with these stacks.</summary>
    public static void SetHold(params (string key, int amount)[] items)
    {
        while (Hold().RemoveNextItemFromStack(true) != null) { }
        foreach ((string key, int amount) in items) Hold().Add(key, amount, ResourceLoader.GetMaxStackSize(key));
    }

    /// <summary>A blank UI object under the parent (none: a scene root).</summary>
    public static GameObject Ui(string name, GameObject parent)
    {
        GameObject o = new GameObject(name, typeof(RectTransform));
        if (parent != null) o.transform.SetParent(parent.transform);
        return o;
    }

    public static T Ui<T>(string name, GameObject parent) where T : Component => Ui(name, parent).AddComponent<T>();

    public static int Gold() => Profile.getInstance().activeSession.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD);
}
