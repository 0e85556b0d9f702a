/*
 * These tests drive the two ship workshops. OpenWorkshop docks at an island that has the workshop
 * and presses its upgrade option. It then waits until the slot buttons take input. Buy picks slot
 * 0 if the module list is closed, presses a module and confirms. A successful purchase charges the
 * module's first cost in the workshop's currency, installs the module at full durability and
 * closes the list. Refusals for a duplicate or an unaffordable module show a toast, keep the funds
 * and leave the list open.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Addon = ShipData.SHIP_ADDON;

/// <summary>The workshops: choose a slot, buy a module and install it.</summary>
public class ShipWorkshopTests
{
    private static int Funds(GameSession s, ResourceHolder.RESOURCE_TYPE type) => s.resources.GetValue(type);

    /// <summary>Docked at the first island with that workshop, its "install modules" option pressed until the slots take input.</summary>
    private static ShipModuleUpgradeMenu OpenWorkshop(GameSession s, string workshop)
    {
        s.islandId = IslandScene.IslandWith(workshop).islandId;
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        ShipModuleUpgradeMenu menu = HarbourScene.UpgradeMenu(scene);
        EngineLoop.Frame();
        scene.OpenMenu(workshop);
        scene.Press(TranslationHandler.Translate("start_ship_upgrade"));
        Assert.True(EngineLoop.RunUntil(() => menu.slotMenu.interactable, 120));
        return menu;
    }

    /// <summary>Presses slot 0 unless the module list is open, then the module's button, then yes in the dialog.</summary>
    private static void Buy(ShipModuleUpgradeMenu menu, Addon addon)
    {
        // A successful purchase closes the module list and a refused one leaves it open, so slot 0
        // is pressed only when the list is closed.
        if (!menu.moduleMenu.gameObject.activeInHierarchy) HarbourScene.Slots(menu)[0].OnClick();
        HarbourScene.Modules(menu).First(b => b.upgrade_key == addon).OnPress();
        HarbourScene.ConfirmDialog();
    }

    [Fact]
    public void EachWorkshopOffersItsModulesAndEveryOneCanBeBoughtAndInstalledInASlot()
    {
        var workshops = new[]
        {
            ("ixnenex_ship_workshop", ResourceHolder.RESOURCE_TYPE.GOLD,
                new[] { Addon.NONE, Addon.AXES, Addon.SAILS, Addon.SHOVELS, Addon.BASKETS, Addon.IRON_PICKAXES, Addon.STEEL_PICKAXES }),
            ("ixnenex_special_workshop", ResourceHolder.RESOURCE_TYPE.GUILD_TICKET,
                new[] { Addon.NONE, Addon.STURDY_SHOVELS, Addon.STURDY_PICKAXES, Addon.SPYGLASS, Addon.AUTOCHARGER, Addon.SAILS_2 }),
        };
        foreach ((string workshop, ResourceHolder.RESOURCE_TYPE currency, Addon[] offered) in workshops)
        {
            TestHost.Fresh();
            GameSession s = IslandScene.Session();
            // 5000 of the workshop's currency covers every module it offers.
            s.resources.ChangeResourceBy(currency, 5000);
            ShipModuleUpgradeMenu menu = OpenWorkshop(s, workshop);
            ShipData ship = s.getPlayerShip();
            // The slot list has one button per addon slot plus one more. The last button closes
            // the workshop.
            Assert.Equal(ship.addonSlotAmount + 1, HarbourScene.Slots(menu).Length);

            HarbourScene.Slots(menu)[0].OnClick();
            // Each list starts with NONE, followed by the workshop's own modules in a fixed order.
            Assert.Equal(offered, HarbourScene.Modules(menu).Select(b => b.upgrade_key));
            Assert.Equal(offered.Select(a => TranslationHandler.Translate(ShipData.MODULE_PURCHASE_REQUIREMENTS[a].name)), HarbourScene.Modules(menu).Select(b => b.upgradeName.text));

            foreach (Addon addon in offered.Skip(1))
            {
                int before = Funds(s, currency);
                Buy(menu, addon);
                // Only the first cost entry is charged, and it is charged in the workshop's
                // currency: gold at one workshop and guild tickets at the other.
                Assert.Equal(ShipData.MODULE_PURCHASE_REQUIREMENTS[addon].costs[0].amount, before - Funds(s, currency));
                // Every purchase replaces whatever was in slot 0 and installs the new module at
                // durability 1.
                Assert.Equal((addon, 1f), (ship.addonSlots[0].addon, ship.addonSlots[0].durability));
                Assert.True(ship.hasAddon(addon));
                Assert.False(menu.moduleMenu.gameObject.activeInHierarchy);
            }
        }
    }

    [Fact]
    public void NoneLeadsBackTheLastSlotClosesAUniqueModuleIsNotBoughtTwiceAndAModuleTooDearIsRefused()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandScene.SetGold(600);
        ShipModuleUpgradeMenu menu = OpenWorkshop(s, "ixnenex_ship_workshop");
        ShipData ship = s.getPlayerShip();

        HarbourScene.Slots(menu)[0].OnClick();
        Assert.True(menu.moduleMenu.gameObject.activeInHierarchy);
        // NONE closes the list and leaves the slot empty.
        HarbourScene.Modules(menu)[0].OnPress();
        Assert.False(menu.moduleMenu.gameObject.activeInHierarchy);
        Assert.Equal(Addon.NONE, ship.addonSlots[0].addon);

        Buy(menu, Addon.SAILS);
        // 600 gold minus the price of the sails leaves 100, so the sails cost 500.
        Assert.Equal(100, Funds(s, ResourceHolder.RESOURCE_TYPE.GOLD));
        IslandScene.SetGold(600);
        Buy(menu, Addon.SAILS);
        // The sails are already installed, so a second set is refused, the 600 gold stays and the
        // list remains open.
        Assert.Equal(TranslationHandler.Translate("only_one_module_of_that_type_allowed"), IslandScene.Toast());
        Assert.Equal(600, Funds(s, ResourceHolder.RESOURCE_TYPE.GOLD));
        Assert.True(menu.moduleMenu.gameObject.activeInHierarchy);

        IslandScene.SetGold(499);
        // At 499 gold the steel pickaxes are refused, and the sails stay in slot 0.
        Buy(menu, Addon.STEEL_PICKAXES);
        Assert.Equal(TranslationHandler.Translate("cant_afford_upgrades"), IslandScene.Toast());
        Assert.Equal((499, Addon.SAILS), (Funds(s, ResourceHolder.RESOURCE_TYPE.GOLD), ship.addonSlots[0].addon));
        // NONE closes the list that the refusal left open.
        HarbourScene.Modules(menu)[0].OnPress();

        // The extra last slot button closes all island menus and hides the upgrade menu.
        HarbourScene.Slots(menu).Last().OnClick();
        Assert.True(IslandScene.MenusClosed());
        Assert.False(menu.gameObject.activeInHierarchy);
    }
}
