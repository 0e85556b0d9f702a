// The market: the player offers goods at a price of their choosing and customers buy
// them over time, once per visit (src/MarketProcessor.cs, src/ContainerControls.cs, src/PriceSetter.cs,
// src/Market.cs, src/Customer.cs).
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TradeScene;

public class MarketTests
{
    /// <summary>
    /// The market island's scene with what the island builder leaves out: the price setter the
    /// market panel opens, customers that can buy, and the yes/no effects they show.
    /// </summary>
    private static IslandScene LoadMarket(out Market market, out PriceSetter setter)
    {
        GameSession s = IslandScene.Session();
        IslandMapStruct island = IslandScene.IslandWith("ixnenex_market");
        s.islandId = island.islandId;
        IslandScene scene = TradeScene.Load();
        // The market tile's tileId indexes islandList, which gives the rendered Market component.
        market = scene.renderer.islandList[island.GetFirstTileWithType("ixnenex_market").tileId].GetComponent<Market>();

        // The price setter starts inactive, and the container controls hold its menu, so pressing
        // a hold item opens it.
        GameObject o = Ui("PriceSetter", scene.canvas);
        o.SetActive(false);
        setter = o.AddComponent<PriceSetter>();
        setter.menu = scene.controls.containerControls.priceSetter = o.AddComponent<GamepadMultiRowMenu>();
        setter.valueText = Ui<TextMeshProUGUI>("Value", o);
        setter.priceSlider = Ui<Slider>("Slider", o);
        setter.demandSlider = Ui<Image>("Demand", o);
        setter.resourceIcon = Ui<Image>("Icon", o);

        // Only the first customer prefab is given a Customer component.
        scene.local.crewRenderer.customerPrefabs[0].AddComponent<Customer>();
        // The yes and no effects share one blank object.
        EffectDirector.activeDirector.yesEffectPrefab = EffectDirector.activeDirector.noEffectPrefab = Ui("Effect", scene.prefabs);
        return scene;
    }

    /// <summary>Moves the slider as the player drags it, then presses the price setter's confirm button.</summary>
    private static void SetPrice(PriceSetter setter, float slider)
    {
        setter.priceSlider.value = slider;
        // The slider value is set and ChangedValue is called, then the price is confirmed.
        setter.ChangedValue(slider);
        setter.ValueConfirmed();
    }

    [Fact]
    public void CustomersBuyTheOfferedGoodsAtTheSetPriceTheRestGoesBackAndTheMarketTradesOncePerVisit()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandScene.SetGold(0);
        SetHold(("res_wood", 20));
        IslandScene scene = LoadMarket(out Market market, out PriceSetter setter);
        // One in the day's crowd indicator: 10 less 3 to 5 customers, each buying at most two.
        ((MarketTileStruct)s.currentMap.islands[s.islandId].GetFirstTileWithType("ixnenex_market")).peopleIndicator = new[] { 1, 1, 1, 1, 1 };
        string sell = TranslationHandler.Translate("start_selling_items");

        scene.OpenMenu("ixnenex_market");
        scene.Press(sell);
        // Pressing sell opens the market's container panel within 60 frames.
        Assert.True(EngineLoop.RunUntil(() => Panel(market.resourceContainer) != null, 60));
        Press(Hold(), 0);
        // Pressing the first hold slot opens the price setter.
        Assert.True(setter.menu.isActiveAndEnabled);
        Press(Hold(), 0, 19);
        // The lowest price, the base price of 10, at which customers buy 95 % of the time.
        SetPrice(setter, 0);
        // Slider 0 gives 10, and slider 1 gives 20 further down, so the price runs from 10 to 20.
        Assert.Equal(10, market.GetPrice(0));
        Panel(market.resourceContainer).ConfirmAction();
        // Confirming starts the trade, and the player cannot leave until it ends.
        Assert.False(scene.local.canLeave);

        Assert.True(EngineLoop.RunUntil(() => scene.local.canLeave, 3600));
        int sold = 20 - Hold().CountAmount("res_wood");
        // At most (10 − 3) customers × 2 = 14 units sell.
        Assert.InRange(sold, 1, 14);
        // Gold arrives after the trade ends, at 10 per unit sold.
        Assert.True(EngineLoop.RunUntil(() => Gold() == 10 * sold, 300));
        scene.OpenMenu("ixnenex_market");
        // Once the market has traded, this visit offers no second sale.
        Assert.DoesNotContain(sell, scene.Options());
    }

    [Fact]
    public void OnADayWithNoCrowdTheTradeEndsWithNoSaleAndTheGoodsGoBackAboard()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandScene.SetGold(0);
        SetHold(("res_wood", 3));
        IslandScene scene = LoadMarket(out Market market, out PriceSetter setter);
        ((MarketTileStruct)s.currentMap.islands[s.islandId].GetFirstTileWithType("ixnenex_market")).peopleIndicator = new[] { 0, 0, 0, 0, 0 };

        scene.OpenMenu("ixnenex_market");
        scene.Press(TranslationHandler.Translate("start_selling_items"));
        Assert.True(EngineLoop.RunUntil(() => Panel(market.resourceContainer) != null, 60));
        Press(Hold(), 0);
        SetPrice(setter, 0);
        Panel(market.resourceContainer).ConfirmAction();

        Assert.True(EngineLoop.RunUntil(() => scene.local.canLeave, 3600));
        // With an all-zero crowd indicator nothing sells: all 3 wood return and gold stays at 0.
        Assert.Equal((3, 0), (Hold().CountAmount("res_wood"), Gold()));
    }

    [Fact]
    public void CancellingThePriceOrTheTradePutsTheGoodsBackAndGoodsAlreadyOnSaleAskNoNewPrice()
    {
        TestHost.Fresh();
        IslandScene.Session();
        SetHold(("res_wood", 3));
        IslandScene scene = LoadMarket(out Market market, out PriceSetter setter);
        // The trade is opened directly on the market tile, without the building menu.
        scene.local.OpenTrade(IslandScene.IslandWith("ixnenex_market").GetFirstTileWithType("ixnenex_market").tileId, 0);

        Press(Hold(), 0);
        setter.ValueCancelled();
        // Cancelling the price returns the item, so the market holds nothing.
        Assert.Equal((3, 0), (Hold().CountAmount("res_wood"), market.resourceContainer.ItemAmount()));

        Press(Hold(), 0);
        SetPrice(setter, 1);
        Assert.Equal(20, market.GetPrice(0));
        Assert.False(setter.menu.isActiveAndEnabled);
        Press(Hold(), 0);
        Assert.False(setter.menu.isActiveAndEnabled);
        // One wood is now on sale at 20. Pressing again moves a second one without asking for a
        // price.
        Assert.Equal(2, market.resourceContainer.CountAmount("res_wood"));

        Panel(market.resourceContainer).CloseAction();
        // Closing the trade returns both units, closes the menus and allows leaving, and since
        // nothing sold the sell option stays offered.
        Assert.Equal((3, 0), (Hold().CountAmount("res_wood"), market.resourceContainer.ItemAmount()));
        Assert.True(IslandScene.MenusClosed());
        Assert.True(scene.local.canLeave);
        scene.OpenMenu("ixnenex_market");
        Assert.Contains(TranslationHandler.Translate("start_selling_items"), scene.Options());
    }
}
