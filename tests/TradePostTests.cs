// The trade post: buy and sell through the exchange panels, the tax and its reduction,
// the weekly restock (src/TradePostProcessor.cs, src/ContainerControls.cs, src/TradePostTileStruct.cs).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TradeScene;

public class TradePostTests
{
    /// <summary>The capital sells wood at the lowest ratio: 0.5 × the base price of 10.</summary>
    private const int WoodPrice = 5;

    /// <summary>
    /// The trade post tile on the session's capital island; its tileItems is the container the
    /// post's panel shows.
    /// </summary>
    private static TradePostTileStruct CapitalPost() =>
        (TradePostTileStruct)IslandScene.Session().currentMap.capitalIsland.GetFirstTileWithType("ixnenex_tradepost");

    private static ContainerControls Controls() => ResourceGatheringSceneControls.instance.containerControls;

    /// <summary>Opens the exchange as the post's "trade" option does once its menu has closed.</summary>
    private static void OpenExchange(TradePostTileStruct post) => LocalMapScene.instance.OpenExchange(post.tileId, 0);

    /// <summary>The confirm button of the pending-sales panel.</summary>
    private static void Confirm() => Controls().exchangeContainerUIPlayerSelling.ConfirmAction();

    [Fact]
    public void BuyingAtTheTradePostPaysThePriceAndLoadsTheGoodsIntoTheHoldWithThePostsCardAtTheHoldersScale()
    {
        TestHost.Fresh();
        IslandScene.Session();
        IslandScene.SetGold(100);
        SetHold();
        TradePostTileStruct post = CapitalPost();
        // Stock is read before buying so the test can check the post loses what the hold gains.
        int stock = post.tileItems.CountAmount("res_wood");
        IslandScene scene = TradeScene.Load();
        // The info holder is halved so the card's own scale can be told apart from the holder's
        // scale.
        scene.local.genericInfoDisplay.transform.localScale = Vector3.one * 0.5f;

        scene.OpenMenu("ixnenex_tradepost");
        scene.Press(TranslationHandler.Translate("start_item_purchase"));
        // Opening the purchase takes frames, so the test waits up to 60 for the panel showing the
        // post's stock.
        Assert.True(EngineLoop.RunUntil(() => Panel(post.tileItems) != null, 60));
        TradePostInfoDisplay card = scene.local.genericInfoDisplay.shownInfo.GetComponent<TradePostInfoDisplay>();
        Assert.Equal(TranslationHandler.Translate("ixnenex_tradepost"), card.name.text);
        // The card is drawn at the holder's scale, not at that scale squared.
        Assert.Equal(Vector3.one, card.transform.localScale);

        // Slot 0 holds wood, and two presses move two units into the buying panel before anything
        // is paid.
        Press(post.tileItems, 0, 2);
        Assert.Equal(2, Controls().exchangeContainerUIPlayerBuying.currentContainer.CountAmount("res_wood"));
        Confirm();
        // 100 − 2 × 5 = 90 gold is left after confirming.
        Assert.Equal(100 - 2 * WoodPrice, Gold());
        Assert.Equal(2, Hold().CountAmount("res_wood"));
        Assert.Equal(stock - 2, post.tileItems.CountAmount("res_wood"));
        // A confirmed purchase closes every menu, the hold panel and the info card.
        Assert.True(IslandScene.MenusClosed());
        Assert.Null(Panel(Hold()));
        Assert.False(scene.local.genericInfoDisplay.isActiveAndEnabled);
    }

    [Fact]
    public void SellingPaysTheSumLessTheTaxReducedPerDiscountLevelAndTakesOnlyGoodsTradedHere()
    {
        TestHost.Fresh();
        IslandScene.Session();
        IslandScene.SetGold(0);
        TradePostTileStruct post = CapitalPost();
        // Tax and discount are set on the post before the scene loads, so the exchange uses them.
        post.incomeTax = 20;
        post.discountLevel = 1;
        int stock = post.tileItems.CountAmount("res_wood");
        SetHold(("res_lumber", 1), ("res_wood", 4));
        TradeScene.Load();
        OpenExchange(post);

        // Lumber is not among the goods this post trades, so pressing it leaves it in the hold.
        Press(Hold(), 0);
        Assert.Equal(1, Hold().CountAmount("res_lumber"));
        Press(Hold(), 1, 4);
        Confirm();
        // 4 × 5 = 20, less a tax of 20 % × (1 − 15 %) = 17 %: 16.6, rounded to 17.
        Assert.Equal(17, Gold());
        Assert.Equal(0, Hold().CountAmount("res_wood"));
        // The post keeps the four sold wood on top of its stock.
        Assert.Equal(stock + 4, post.tileItems.CountAmount("res_wood"));
    }

    [Fact]
    public void ConfirmIsRefusedWhileTheHoldLacksRoomOrTheGoldFallsShortAndCancelPutsEverythingBack()
    {
        TestHost.Fresh();
        IslandScene.Session();
        IslandScene.SetGold(100);
        TradePostTileStruct post = CapitalPost();
        int stock = post.tileItems.CountAmount("res_wood");
        // 80 wood leaves the hold no room for one more, so the purchase below is refused for
        // space.
        SetHold(("res_wood", 80));
        IslandScene scene = TradeScene.Load();
        OpenExchange(post);

        Press(post.tileItems, 0);
        // The refusal leaves gold and hold unchanged and keeps the exchange open.
        Confirm();
        Assert.Equal(TranslationHandler.Translate("dont_have_enough_storage_space"), IslandScene.Toast());
        Assert.Equal((100, 80), (Gold(), Hold().CountAmount("res_wood")));
        Assert.NotNull(Panel(post.tileItems));

        // Moves a wood to the selling side, so cancelling has to return goods on both sides.
        Press(Hold(), 0);
        // Closing the selling panel cancels: the bought wood returns to the post and the sold wood
        // returns to the hold.
        Controls().exchangeContainerUIPlayerSelling.CloseAction();
        Assert.Equal((80, stock), (Hold().CountAmount("res_wood"), post.tileItems.CountAmount("res_wood")));
        Assert.True(IslandScene.MenusClosed());
        Assert.False(scene.local.genericInfoDisplay.isActiveAndEnabled);

        // One gold short of the price, with an empty hold so that space is not the reason for
        // refusal.
        IslandScene.SetGold(WoodPrice - 1);
        SetHold();
        OpenExchange(post);
        Press(post.tileItems, 0);
        Confirm();
        Assert.Equal(TranslationHandler.Translate("cant_afford_to_buy_items"), IslandScene.Toast());
        Assert.Equal((WoodPrice - 1, 0), (Gold(), Hold().CountAmount("res_wood")));
    }

    [Fact]
    public void TheHoldStillTakesGoodsInTheNextSceneAfterExchangesHereShowedIt()
    {
        TestHost.Fresh();
        IslandScene.Session();
        SetHold(("res_wood", 4));
        TradePostTileStruct post = CapitalPost();
        // The stack size lets the add below join the existing wood stack.
        int stack = ResourceLoader.GetMaxStackSize("res_wood");
        TradeScene.Load();
        // The second exchange gives the pooled panel that showed the hold another container.
        for (int i = 0; i < 2; i++)
        {
            // Each round opens an exchange and closes it, leaving all menus closed.
            OpenExchange(post);
            Controls().exchangeContainerUIPlayerSelling.CloseAction();
            Assert.True(IslandScene.MenusClosed());
        }
        SceneManager.LoadScene("WorldMap");
        // Waits up to 10 frames for the scene change.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "WorldMap", 10));

        Hold().Add("res_wood", 1, stack);
        // 4 + 1 = 5: the hold still accepts goods after the trade scene's panels are gone.
        Assert.Equal(5, Hold().CountAmount("res_wood"));
    }

    [Fact]
    public void TheTutorialMovesOnAfterAPaidPurchaseAndAfterASaleThatLeavesNoWood()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandMapStruct capital = s.currentMap.capitalIsland;
        // Gives the tutorial a letter quest from the capital to another island.
        s.AddQuest(QuestGenerator.GenerateLetterQuest(capital.islandId, 0, IslandScene.Island(i => i != capital).islandId, 0));
        s.tutorialStep = GameSession.TUTORIAL_STEP.VISIT_MARKET;
        IslandScene.SetGold(100);
        SetHold(("res_wood", 2));
        TradePostTileStruct post = CapitalPost();
        // tutorialOver: false keeps the tutorial running in this scene.
        TradeScene.Load(tutorialOver: false);

        // At VISIT_MARKET a sale, which takes the hold from 2 wood to 1, does not advance the
        // step; the purchase after it does.
        OpenExchange(post);
        Press(Hold(), 0);
        Confirm();
        Assert.Equal(GameSession.TUTORIAL_STEP.VISIT_MARKET, s.tutorialStep);
        OpenExchange(post);
        Press(post.tileItems, 0);
        Confirm();
        // COMPLETE_QUEST, and the closing exchange shows its dialog, which moves on once more.
        Assert.Equal(GameSession.TUTORIAL_STEP.COMPLETE_QUEST_LANDED, s.tutorialStep);

        // The hold has 2 wood again: 2, less 1 sold, plus 1 bought.
        s.tutorialStep = GameSession.TUTORIAL_STEP.TASK_SELL_WAITING;
        OpenExchange(post);
        Press(Hold(), 0);
        Confirm();
        // One wood is still in the hold, so the step keeps waiting.
        Assert.Equal(GameSession.TUTORIAL_STEP.TASK_SELL_WAITING, s.tutorialStep);
        OpenExchange(post);
        Press(Hold(), 0);
        // Selling the last wood leaves none, so the step moves on.
        Confirm();
        // TASK_SELL_DONE, which the closing exchange's dialog ends.
        Assert.Equal(GameSession.TUTORIAL_STEP.TUTORIAL_OVER_COMPLETELY, s.tutorialStep);
    }

    [Fact]
    public void ReducingTheTaxCostsThreeGuildTicketsPerLevelAndIsOfferedUntilTwoReductions()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        TradePostTileStruct post = CapitalPost();
        IslandScene scene = TradeScene.Load();
        string reduce = TranslationHandler.Translate("reduce_trade_post_tax");

        scene.OpenMenu("ixnenex_tradepost");
        scene.Press(reduce);
        // With no guild tickets the reduction is refused and the discount stays at 0.
        Assert.Equal(TranslationHandler.Translate("cant_afford_trade_post_upgrade"), IslandScene.Toast());
        Assert.Equal(0, post.discountLevel);

        s.resources.ChangeResourceBy(ResourceHolder.RESOURCE_TYPE.GUILD_TICKET, 10);
        // Each level costs 3 × its number: 10 − 3 = 7, then 7 − 6 = 1.
        foreach (int ticketsLeft in new[] { 7, 1 })
        {
            Assert.True(IslandScene.MenusClosed());
            scene.OpenMenu("ixnenex_tradepost");
            scene.Press(reduce);
            Assert.Equal(ticketsLeft, s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GUILD_TICKET));
        }
        Assert.Equal(2, post.discountLevel);
        Assert.True(IslandScene.MenusClosed());
        scene.OpenMenu("ixnenex_tradepost");
        // At discount level 2 the reduce option is no longer offered.
        Assert.DoesNotContain(reduce, scene.Options());
    }

    [Fact]
    public void ANewTradePostsTaxIsAnyPercentFromFifteenToTwentyFiveBothIncluded()
    {
        TestHost.Fresh();
        IslandScene.Session();
        HashSet<int> taxes = new HashSet<int>();
        // Builds 1000 new posts and collects every tax value seen into the set.
        for (int i = 0; i < 1000; i++)
        {
            taxes.Add(new TradePostTileStruct("ixnenex_tradepost", 0, 0, new ResourceContainer(6), 0, false).incomeTax);
        }
        // All eleven values from 15 to 25 must appear, and no others.
        Assert.Equal(Enumerable.Range(15, 11), taxes.OrderBy(t => t));
    }

    [Fact]
    public void OnItsRefreshDayThePostRestocksAndThePlentifulSkillNotUpgradeEfficiencyRaisesTheStock()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        TradePostTileStruct post = CapitalPost();
        // The post trades only sand, so its restocks add only sand.
        post.tradeableItems = new[] { new TradePostTileStruct.ItemSaleRecord { key = "res_sand", priceIndex = 4 } };
        Dictionary<int, UnlockableSkill> skills = s.captain.gameSkills.availableSkills;

        int otherDay = (post.refreshDay + 1) % 5;
        // On a day other than the refresh day, the post does not restock.
        post.NewDay(otherDay);
        Assert.Equal(0, post.tileItems.CountAmount("res_sand"));

        // Sand: stack 40, ratio 1.5; a restock draws 2 up to 2 + 40/4 × 1.5 × (2 + bonus), exclusive: at most 31 without a bonus.
        int MostRestocked()
        {
            int most = 0;
            for (int i = 0; i < 300; i++)
            {
                // Each call on the refresh day restocks, and the helper keeps the largest amount
                // over 300 restocks.
                post.NewDay(post.refreshDay);
                most = Mathf.Max(most, post.tileItems.CountAmount("res_sand"));
            }
            return most;
        }
        // The upgrade efficiency skill gives no bonus here, so the top stays at 31.
        skills[GameSkills.UPGRADE_EFFICIENCY_SKILL_ID].level = 1;
        Assert.InRange(MostRestocked(), 2, 31);
        skills[GameSkills.UPGRADE_EFFICIENCY_SKILL_ID].level = 0;
        skills[GameSkills.PLENTIFUL_SKILL_ID].level = 1;
        // With plentiful at level 1 the top rises above 31, to at most 34.
        Assert.InRange(MostRestocked(), 32, 34);
    }
}
