// Guild quests offered, accepted, handed in and listed.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Step = QuestGenerator.MultiLayerQuest.INTERMEDIATE_STEP;

public class QuestTests
{
    private static string T(string key) => TranslationHandler.Translate(key);

    private static GameObject UI(string name, GameObject parent) => Host.UI(name, parent);

    /// <summary>The island scene's quest offer window and quest log, which IslandScene leaves out.</summary>
    private static (QuestOfferWindow, QuestList) QuestMenus(IslandScene scene)
    {
        // The offer window comes from HarbourScene, while the quest log is assembled here by hand.
        QuestOfferWindow window = HarbourScene.QuestWindow(scene);

        GameObject listObject = UI("QuestList", scene.canvas);
        // The log object stays inactive while its references are set and is shown later by
        // OpenQuestList.
        listObject.SetActive(false);
        QuestList list = listObject.AddComponent<QuestList>();
        list.menu = Host.Menu("QuestLog", listObject, 0);
        list.questListContainer = UI("Rows", list.menu.gameObject).transform as RectTransform;
        list.questInfo = HarbourScene.QuestData(list.menu.gameObject);
        // The row prefab for each quest entry is a Button, a MultirowMenuButton and a TextMeshPro
        // child whose text the test reads back.
        GameObject row = UI("QuestRow", scene.prefabs);
        row.AddComponent<Button>();
        row.AddComponent<MultirowMenuButton>();
        UI("Text", row).AddComponent<TextMeshProUGUI>();
        list.questButtonPrefab = row;
        scene.controls.questList = list;
        return (window, list);
    }

    private static MessageRecorder Listen()
    {
        MessageRecorder heard = new MessageRecorder();
        // Records every message sent on the quest channel from now on, so a test can check which
        // accept or complete keys were sent.
        ObserverEngine.instance.AddListener(QuestGenerator.QUEST_CHANNEL, heard);
        return heard;
    }

    [Fact]
    public void ALetterTakenAtTheGuildIsListedAndPaysAtTheTargetGuild()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        // Makes IslandScene.current follow later scene loads, which the hand-in at the target
        // island relies on.
        IslandScene.FollowSceneLoads();
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        (QuestOfferWindow window, QuestList log) = QuestMenus(scene);
        MessageRecorder heard = Listen();

        scene.OpenMenu("ixnenex_tradeguild");
        // Opening the guild stores its offer in a static field, which is read here before the
        // offer is taken.
        QuestGenerator.Quest letter = TradeGuildProcessor.proposedQuest;
        IslandMapStruct target = s.currentMap.islands[letter.targetIslandId];
        scene.Press(T("take_guild_task"));
        Assert.True(EngineLoop.RunUntil(() => window.questMenu.interactable, 120));
        Assert.Equal(string.Format(T("letter_delivery_quest_name"), target.name), window.questDisplay.questName.text);
        // The description numbers its one step as "1) " and ends with a newline.
        Assert.Equal("1) " + string.Format(T("letter_delivery_quest_text"), target.name) + "\n", window.questDisplay.description.text);

        window.TakeQuest();
        // The second TakeQuest adds nothing: the list holds the letter once and only one accepted
        // message is heard.
        window.TakeQuest();
        Assert.True(IslandScene.MenusClosed());
        Assert.Equal(new[] { letter }, s.questList);
        Assert.Equal(new[] { QuestGenerator.QUEST_ACCEPTED_KEY }, heard.messages.Select(m => m.key));

        scene.OpenMenu("ixnenex_tradeguild");
        // With its offer already taken, the guild shows only the cancel option.
        Assert.Equal(new[] { T("cancel_interaction") }, scene.Options());
        scene.Press(T("cancel_interaction"));
        Assert.True(IslandScene.MenusClosed());

        scene.controls.OpenQuestList();
        Assert.True(EngineLoop.RunUntil(() => log.menu.interactable, 120));
        // The log lists the letter's name and then a cancel row, and it shows the first quest's
        // description.
        Assert.Equal(new[] { letter.GetName(), T("cancel_interaction") }, log.questListContainer.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));
        Assert.Equal(letter.GetDescription(), log.questInfo.description.text);
        log.OnClick(0, 1);
        Assert.True(IslandScene.MenusClosed());

        // Sailing to the target island; the letter is handed in at its guild.
        int gold = s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD);
        // Setting the session's island and reloading MapScene stands for the voyage, and two
        // frames let the new scene set itself up.
        s.islandId = target.islandId;
        SceneManager.LoadScene("MapScene");
        EngineLoop.RunFrames(2);
        scene = IslandScene.current;
        // A new recorder is used so that only messages from the hand-in are counted.
        heard = Listen();
        scene.OpenMenu("ixnenex_tradeguild");
        scene.Press(string.Format(T("complete_quest"), letter.GetName()));

        // The letter leaves the list, and only the completed key is heard.
        Assert.Empty(s.questList);
        Assert.Equal(new[] { QuestGenerator.QUEST_COMPLETED_KEY }, heard.messages.Select(m => m.key));
        Assert.Equal(gold + letter.goldReward, s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD));
        // The hand-in pays the letter's gold and one guild ticket, leaves the captain at level 1
        // with 120 reputation, and the faction toast names the apprentice rank.
        Assert.Equal(1, s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GUILD_TICKET));
        Assert.Equal(1, s.captain.captainExp.getLevel());
        Assert.Equal(120, s.currentMap.factions.availableFactions["ixnenex_tradeguild"].relationshipScore);
        Assert.Equal(string.Format(T("reputation_rank"), T("guild_faction_name"), T("trade_guild_rank_apprentice")), FactionPanel.activeFactionPanel.toastText.text);
        Assert.True(IslandScene.MenusClosed());
    }

    private static TradePostTileStruct PostOn(IslandMapStruct island) => island.GetFirstTileWithType("ixnenex_tradepost") as TradePostTileStruct;

    [Fact]
    public void TheTutorialLetterGoesToAGuildWhoseTradePostSellsWoodAndReputationSetsTheTaskKind()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandMapStruct capital = s.currentMap.capitalIsland;
        IslandTileStruct guild = capital.GetFirstTileWithType("ixnenex_tradeguild");
        FactionRelationship.Faction faction = s.currentMap.factions.availableFactions["ixnenex_tradeguild"];
        QuestGenerator.Quest Offer()
        {
            // Clears the static offer first, so a guild that offers nothing yields null rather
            // than the previous quest. The constructor alone makes the offer.
            TradeGuildProcessor.proposedQuest = null;
            new TradeGuildProcessor(guild);
            return TradeGuildProcessor.proposedQuest;
        }
        bool SellsWood(IslandMapStruct island) => PostOn(island) != null && PostOn(island).tradeableItems.Any(r => r.key == ResourceLoader.RES_WOOD);

        // At the starting reputation the offer is a multi-step letter to a guild island other than
        // the capital whose trade post sells wood.
        QuestGenerator.Quest letter = Offer();
        Assert.IsType<QuestGenerator.MultiLayerQuest>(letter);
        Assert.NotEqual(capital.islandId, letter.targetIslandId);
        Assert.True(SellsWood(s.currentMap.islands[letter.targetIslandId]));

        // No guild island sells wood: one gets wood added to its stock.
        foreach (IslandMapStruct island in s.currentMap.getIslandsWithBuilding("ixnenex_tradeguild").Where(i => PostOn(i) != null))
        {
            PostOn(island).tradeableItems = PostOn(island).tradeableItems.Where(r => r.key != ResourceLoader.RES_WOOD).ToArray();
        }
        letter = Offer();
        Assert.NotEqual(capital.islandId, letter.targetIslandId);
        // The target still differs from the capital, and its post now lists wood at price index 2.
        Assert.Equal(2, PostOn(s.currentMap.islands[letter.targetIslandId]).tradeableItems.Single(r => r.key == ResourceLoader.RES_WOOD).priceIndex);

        string[][] goods =
        {
            new[] { ResourceLoader.RES_WOOD, ResourceLoader.RES_APPLE, ResourceLoader.RES_STONE, ResourceLoader.RES_SAND },
            new[] { ResourceLoader.RES_BRICK, ResourceLoader.RES_IRON_INGOT, ResourceLoader.RES_GLASS, ResourceLoader.RES_BREAD },
            new[] { ResourceLoader.RES_BOTTLE, ResourceLoader.RES_GEAR },
        };
        for (int rank = 1; rank <= 3; rank++)
        {
            // Each rank from 1 to 3 gives a fetch quest paying that many tickets and asking only
            // for goods from that rank's row of the table above. Empty slots in the item list are
            // null and are skipped.
            faction.relationshipLevel = rank;
            QuestGenerator.FetchQuest fetch = Assert.IsType<QuestGenerator.FetchQuest>(Offer());
            Assert.Equal(rank, fetch.ticketReward);
            Assert.All(fetch.requiredItems.getRawItems().Where(i => i != null), i => Assert.Contains(i.key, goods[rank - 1]));
        }
        faction.relationshipLevel = 4;
        // At rank 4 the guild offers nothing.
        Assert.Null(Offer());
    }

    [Fact]
    public void AFetchQuestIsHandedInOnlyWithItsGoodsWhichItTakesAndItsReputationCanReachTheNextRank()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandTileStruct guild = s.currentMap.capitalIsland.GetFirstTileWithType("ixnenex_tradeguild");
        ResourceLoader.Resource wood = ResourceLoader.activeLoader.GetResource(ResourceLoader.RES_WOOD);
        QuestGenerator.Quest order = QuestGenerator.GenerateFetchQuest(guild.islandId, guild.tileId, guild.islandId, guild.tileId, QuestGenerator.COMPLEXITY.BASIC,
            new[] { new ResourceContainer.StoredItem(ResourceLoader.RES_WOOD, 3) });
        // Rewards for three wood at basic complexity are: gold of 20 plus 2 × 3 × the wood base
        // price, experience of 35 + 3 = 38, and one ticket.
        Assert.Equal((20 + 2 * 3 * wood.basePriceBronzeCoins, 35 + 3, 1), (order.goldReward, order.expReward, order.ticketReward));
        s.AddQuest(order);
        FactionRelationship.Faction faction = s.currentMap.factions.availableFactions["ixnenex_tradeguild"];
        // A score of 320 lets this hand-in reach the next rank.
        faction.relationshipScore = 320;
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        int gold = s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD);

        scene.OpenMenu("ixnenex_tradeguild");
        string notReady = string.Format(T("requirements_not_met"), order.GetName());
        Assert.Equal(new[] { notReady, T("cancel_interaction") }, scene.Options());
        // Pressing the not-ready entry hands nothing in, and the quest stays listed.
        scene.Press(notReady);
        Assert.Equal(new[] { order }, s.questList);
        scene.Press(T("cancel_interaction"));
        Assert.True(IslandScene.MenusClosed());

        ResourceContainer hold = s.getPlayerShip().mainShipContainer;
        hold.Add(ResourceLoader.RES_WOOD, 4, wood.maxStackSize);
        scene.OpenMenu("ixnenex_tradeguild");
        scene.Press(string.Format(T("complete_quest"), order.GetName()));
        // Four wood were loaded and the three asked for are taken, leaving one.
        Assert.Equal(1, hold.CountAmount(ResourceLoader.RES_WOOD));
        Assert.Equal(gold + order.goldReward, s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD));
        Assert.Equal(38, s.captain.captainExp.getExp(), 3);
        // The faction reaches level 1 and its score starts again from 0.
        Assert.Equal((1, 0), (faction.relationshipLevel, faction.relationshipScore));
        Assert.Empty(s.questList);
    }

    [Fact]
    public void TheGuildGlowsOnlyWhileAQuestThereCanBeHandedIn()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandTileStruct guild = s.currentMap.capitalIsland.GetFirstTileWithType("ixnenex_tradeguild");
        s.AddQuest(QuestGenerator.GenerateFetchQuest(guild.islandId, guild.tileId, guild.islandId, guild.tileId, QuestGenerator.COMPLEXITY.BASIC,
            new[] { new ResourceContainer.StoredItem(ResourceLoader.RES_WOOD, 3) }));
        ResourceContainer hold = s.getPlayerShip().mainShipContainer;
        hold.Add(ResourceLoader.RES_WOOD, 3, 20);
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        GameObject glow = scene.Icon("ixnenex_tradeguild").glow.gameObject;
        // Three wood in the hold meet the quest here, so the guild's icon glows.
        Assert.True(glow.activeInHierarchy);

        hold.RemoveItem(ResourceLoader.RES_WOOD, 3, true);
        // By the frame after the wood is removed, the glow is off.
        EngineLoop.Frame();
        Assert.False(glow.activeInHierarchy);
    }

    [Fact]
    public void AReputationToastShownRightAfterARankUpShowsItsOwnProgressAndNoRankMessage()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        FactionRelationship.Faction faction = s.currentMap.factions.availableFactions["ixnenex_tradeguild"];
        FactionPanel panel = FactionPanel.activeFactionPanel;

        // The first gain equals the first tier's requirement, so it ranks up. The second toast
        // follows 30 frames later.
        panel.Show("rank up", 3, faction.IncreaseReputation(faction.relationshipTiers[0].pointRequirement));
        EngineLoop.RunFrames(30);
        FactionRelationship.Faction.ReputationIncreaseResult gain = faction.IncreaseReputation(10);
        panel.Show("gain", 3, gain);
        EngineLoop.RunFrames(90);

        // 90 frames on, the toast for the 10-point gain is still shown without the rank-up
        // privilege text. Its bar reads 10 over the point requirement of the level that the gain
        // reports.
        Assert.True(panel.toastText.gameObject.activeInHierarchy);
        Assert.False(panel.privilegeText.gameObject.activeInHierarchy);
        Assert.Equal(10f / gain.repLevel.pointRequirement, panel.progressBar.fillAmount, 3);
    }

    [Fact]
    public void AMultiStepQuestNamesEachStepsOwnIslandAndIsHandedInAStepAtATime()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandMapStruct capital = s.currentMap.capitalIsland;
        // far is an island with a carrot building and serves as the second step's island.
        IslandMapStruct far = IslandScene.IslandWith("ixnenex_carrot");
        int depot = capital.GetFirstTileWithType("ixnenex_fueldepot").tileId;
        // The quest ends elsewhere again: each step names its own island.
        int end = IslandScene.IslandWith("ixnenex_hands").islandId;
        // Two visit steps: the capital's fuel depot first, then tile 0 of the carrot island.
        QuestGenerator.MultiLayerQuest tour = new QuestGenerator.MultiLayerQuest("hand_visit_quest_name", capital.islandId, depot, end, 0, 10, 100, 1,
            Step.STEP_TYPE.VISIT, new[]
            {
                new Step("multilayer_tourist_return_to", capital.islandId, depot, Step.STEP_TYPE.VISIT),
                new Step("letter_delivery_quest_text", far.islandId, 0, Step.STEP_TYPE.VISIT),
            });
        string first = "1) " + string.Format(T("multilayer_tourist_return_to"), capital.name);
        string second = "2) " + string.Format(T("letter_delivery_quest_text"), far.name) + "\n";
        // Each step is numbered and formatted with its own island's name. The steps are joined by
        // newlines, and the last one ends with a newline too.
        Assert.Equal(first + "\n" + second, tour.GetDescription());
        s.AddQuest(tour);
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();

        scene.OpenMenu("ixnenex_fueldepot");
        // At the depot the first step's name appears as an option, and pressing it advances to
        // step 1 and toasts the next step's text.
        scene.Press(tour.GetCurrentStepName());
        Assert.Equal(1, tour.currentStep);
        Assert.Equal(string.Format(T("letter_delivery_quest_text"), far.name), IslandScene.Toast());
        // The finished step is wrapped in <s> tags, and the quest stays in the list.
        Assert.Equal("<s>" + first + "</s>\n" + second, tour.GetDescription());
        Assert.Equal(new[] { tour }, s.questList);
    }
}
