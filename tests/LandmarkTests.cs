// The fish god, the carrot's song, the giant hands and the lighthouse;
// also learning at the giants (the giants' menu leads to the skill window).
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class LandmarkTests
{
    /// <summary>
    /// A short alias so that expected labels are the translated strings the menus show.
    /// </summary>
    private static string T(string key) => TranslationHandler.Translate(key);

    /// <summary>
    /// Returns the menu's message lines: all texts in the active menu except captions whose parent
    /// is an option button.
    /// </summary>
    private static string[] Labels() => BuildingInteractionMenu.activeMenu.menuContainer.GetComponentsInChildren<TextMeshProUGUI>()
        .Where(t => t.transform.parent.GetComponent<BuildingOptionUI>() == null).Select(t => t.text).ToArray();

    /// <summary>
    /// The player ship's main hold, read again on each call from the active session.
    /// </summary>
    private static ResourceContainer Hold() => Profile.getInstance().activeSession.getPlayerShip().mainShipContainer;

    /// <summary>
    /// Points the session at an island that has the building, loads it with the tutorial over, and
    /// runs one frame so the buildings exist before menus are opened.
    /// </summary>
    private static IslandScene Visit(string building)
    {
        IslandScene.Session().islandId = IslandScene.IslandWith(building).islandId;
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        return scene;
    }

    [Fact]
    public void TheFishGodEatsTheApplesAboardUpToTheRemainingGoalAndAdvancesIt()
    {
        TestHost.Fresh();
        Wincondition goal = WorldMapScene.NewGame(new FeedTheMonsterCondition(100)).currentMap.gamemodeSettings.wincondition;
        // Progress 90 of 100 leaves a remaining goal of 7 apples.
        goal.progress = 90;
        IslandScene scene = Visit("ixnenex_hugefish");
        scene.OpenMenu("ixnenex_hugefish");
        // With no apples aboard, the fish's menu shows only the bring-apples line.
        Assert.Equal(new[] { T("bring_apples") }, Labels());
        scene.Press(T("cancel_interaction"));
        Assert.True(IslandScene.MenusClosed());

        void Feed(int apples, int left, int progress)
        {
            Hold().Add("res_apple", apples, 30);
            scene.OpenMenu("ixnenex_hugefish");
            scene.Press(T("start_feeding_fish"));
            Assert.True(IslandScene.MenusClosed());
            // The apples are taken at once when feeding starts, but the goal only advances once
            // the feeding ends and leaving is allowed again.
            Assert.Equal(left, Hold().CountAmount("res_apple"));
            Assert.False(scene.local.canLeave);
            Assert.True(EngineLoop.RunUntil(() => scene.local.canLeave, 900));
            Assert.Equal(progress, goal.progress);
        }
        // 3 apples with 10 remaining: all 3 are eaten, nothing is left and progress goes 90 → 93.
        Feed(3, 0, 93);
        // 12 apples with 7 remaining: only 7 are eaten, 5 stay aboard and progress stops at 100.
        Feed(12, 5, 100);
    }

    [Fact]
    public void EveryCarrotSongRewardIsAResourceOfTheShippedTable()
    {
        TestHost.Fresh();
        IslandScene.Session();
        // POSSIBLE_REWARDS is a table of key lists. Every key in every list must load a resource
        // with that same name.
        foreach (string key in SingingCarrot.POSSIBLE_REWARDS.SelectMany(r => r))
        {
            Assert.Equal(key, ResourceLoader.activeLoader.GetResource(key).resourceName);
        }
    }

    [Fact]
    public void TheCarrotsSongPaysOneRewardPerSongMatchedEndsOnTheFirstNoteAndRestsThreeDays()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        s.currentMap.factions.availableFactions["ixnenex_carrot"].relationshipLevel = 2;
        IslandScene scene = Visit("ixnenex_carrot");
        CarrotTileStruct tile = (CarrotTileStruct)s.currentMap.islands[s.islandId].tiles[0];
        SingingCarrot carrot = scene.renderer.islandList[0].GetComponent<SingingCarrot>();
        carrot.bowAnim.returnOnFinish = carrot.bowAnim.loop = false;

        scene.OpenMenu("ixnenex_carrot");
        scene.Press(T("start_carrot_song"));
        // Starting the song blocks leaving within 120 frames.
        Assert.True(EngineLoop.RunUntil(() => !scene.local.canLeave, 120));
        // The three-day rest is set when the song starts, not when it ends.
        Assert.Equal(3, tile.daysLeft);
        for (int step = 0; step < 3; step++)
        {
            // Each of the three songs is replayed only once the carrot waits for player input.
            Assert.True(EngineLoop.RunUntil(() => carrot.currentStatus == SingingCarrot.STATUS.WAITING_PLAYER_INPUT, 900));
            int[] song = carrot.generatedSequence.ToArray();
            // Friendship level 2 starts at four notes, one more each step.
            Assert.Equal(4 + step, song.Length);
            for (int i = 0; i < song.Length; i++)
            {
                // A wrong first note in the first step spoils that song only.
                CarrotMinigameMenu.carrotMenu.ButtonPress(step == 0 && i == 0 ? (song[0] + 1) % 4 : song[i]);
            }
            if (step == 2) Assert.Equal(0, song[song.Length - 1]);
        }
        // After three songs the carrot is DONE, whatever was played.
        Assert.Equal(SingingCarrot.STATUS.DONE, carrot.currentStatus);
        Assert.True(EngineLoop.RunUntil(() => scene.local.canLeave, 900));
        EngineLoop.RunFrames(60);
        // Batteries are left out because the hold already has some. Null slots are skipped.
        ResourceContainer.StoredItem[] rewards = Hold().getRawItems().Where(i => i != null && i.key != "res_battery").ToArray();
        // Three songs with the first spoiled makes two matched songs, so exactly two reward units.
        Assert.Equal(2, rewards.Sum(i => i.amount));
        // Rewards come from the list at index 2, the same number as the friendship level set
        // above.
        Assert.All(rewards, i => Assert.Contains(i.key, SingingCarrot.POSSIBLE_REWARDS[2]));

        scene.OpenMenu("ixnenex_carrot");
        // While resting, the menu shows only the come-back line with the 3 days.
        Assert.Equal(new[] { string.Format(T("come_back_in_x_days"), 3) }, Labels());
        scene.Press(T("cancel_interaction"));
        Assert.True(IslandScene.MenusClosed());
        // Three NewDay calls use up the three days, and the song option is back.
        for (int day = 1; day <= 3; day++) tile.NewDay(day);
        scene.OpenMenu("ixnenex_carrot");
        Assert.Contains(T("start_carrot_song"), scene.Options());
    }

    [Fact]
    public void TheCarrotsLineStartsTypingAfreshEachTimeTheSongOptionIsSelected()
    {
        TestHost.Fresh();
        IslandScene scene = Visit("ixnenex_carrot");
        scene.OpenMenu("ixnenex_carrot");
        BuildingOptionUI song = BuildingInteractionMenu.activeMenu.menuContainer.GetComponentsInChildren<BuildingOptionUI>()
            .First(o => o.caption.text == T("start_carrot_song"));
        TextMeshProUGUI line = BuildingInteractionMenu.activeMenu.fillingText.message;
        song.OnSelect();
        // Selecting the option types the carrot's line into the menu's filling text until it is
        // complete.
        Assert.True(EngineLoop.RunUntil(() => line.text == T("carrot_let_me_sing"), 300));

        // The line ends in '!', whose pause must not delay the next line's first letter.
        song.OnSelect();
        EngineLoop.RunFrames(5);
        // Five frames after the second select, only the first letter "L" is shown, so typing
        // restarted from the beginning.
        Assert.Equal("L", line.text);
    }

    [Fact]
    public void TheGiantHandsLoadTenBatteriesOnceInFiveDaysIfTheHoldHasRoom()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandScene scene = Visit("ixnenex_hands");
        GiantHandsTileStruct tile = (GiantHandsTileStruct)s.currentMap.islands[s.islandId].tiles[0];
        int batteries = Hold().CountAmount("res_battery");

        scene.OpenMenu("ixnenex_hands");
        scene.Press(T("start_battery_giveout"));
        Assert.True(IslandScene.MenusClosed());
        // One giveout adds exactly 10 batteries and starts a five-day wait.
        Assert.Equal(batteries + 10, Hold().CountAmount("res_battery"));
        Assert.Equal(5, tile.daysLeft);

        scene.OpenMenu("ixnenex_hands");
        Assert.Equal(new[] { string.Format(T("come_back_in_x_days"), 5) }, Labels());
        scene.Press(T("cancel_interaction"));
        Assert.True(IslandScene.MenusClosed());
        for (int day = 1; day <= 5; day++) tile.NewDay(day);
        // This tops batteries up to a multiple of 500. For example, 37 gets 463 more to make 500,
        // and a count already at a multiple of 500 gets another full 500.
        Hold().Add("res_battery", 500 - Hold().CountAmount("res_battery") % 500, 500);
        while (Hold().CanAddItemAmount("res_battery", 1, 500) > 0) Hold().Add("res_wood", 1, 1);
        scene.OpenMenu("ixnenex_hands");
        Assert.Equal(new[] { T("storage_full") }, Labels());
    }

    [Fact]
    public void EachPaidLighthouseStepRaisesTheTowerAndTheGoalAndTheFifthEndsTheRebuilding()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        Wincondition goal = s.currentMap.gamemodeSettings.wincondition;
        IslandMapStruct island = IslandScene.IslandWith("ixnenex_lighthouse");
        island.visited = true;
        IslandScene scene = Visit("ixnenex_lighthouse");
        // The tower's tile index is also its index in islandList, which gives the rendered tower
        // and its upgrade sprites.
        int tower = island.tiles.IndexOf(island.GetFirstTileWithType("ixnenex_lighthouse"));
        SpriteRenderer towerSprite = scene.renderer.islandList[tower].GetComponent<SpriteRenderer>();
        OldTower old = towerSprite.GetComponent<OldTower>();
        TextMeshProUGUI objective = Object.FindObjectOfType<ObjectiveInfoDisplay>().displayText;
        // The progress line reads parts done out of 5, with the island's name.
        string Progress(int parts) => string.Format(T("lighthouse_progress"), parts, 5, island.name);

        // 15 wood and 30 sand are exactly the first step's cost, because the hold is empty of both
        // afterwards.
        Hold().Add("res_wood", 15, 20);
        Hold().Add("res_sand", 30, 40);
        scene.OpenMenu("ixnenex_lighthouse");
        Assert.Equal(new[] { Progress(0) }, Labels());
        scene.Press(T("rebuild_lighthouse"));
        Assert.True(IslandScene.MenusClosed());
        Assert.Equal(1, goal.progress);
        Assert.Equal(0, Hold().CountAmount("res_wood") + Hold().CountAmount("res_sand"));
        // After step 1 the tower shows upgradeLevels[1], and the objective display shows 1 of 5.
        Assert.Same(old.upgradeLevels[1], towerSprite.sprite);
        Assert.Equal(Progress(1), objective.text);

        scene.OpenMenu("ixnenex_lighthouse");
        scene.Press(T("rebuild_lighthouse"));
        Assert.True(IslandScene.MenusClosed());
        Assert.Equal(T("cant_afford_lighthouse_rebuilding"), IslandScene.Toast());
        // A failed payment closes the menu, shows the cannot-afford toast and leaves progress at
        // 1.
        Assert.Equal(1, goal.progress);

        // Progress jumps to 4 and the later steps' goods are supplied, so the next press is the
        // fifth step.
        goal.progress = 4;
        Hold().Add("res_dyes", 10, 20);
        Hold().Add("res_gear", 20, 20);
        Hold().Add("res_gem", 10, 10);
        scene.OpenMenu("ixnenex_lighthouse");
        scene.Press(T("rebuild_lighthouse"));
        Assert.True(IslandScene.MenusClosed());
        Assert.Equal(5, goal.progress);
        Assert.Same(old.upgradeLevels[5], towerSprite.sprite);
        scene.OpenMenu("ixnenex_lighthouse");
        // Once rebuilt, the lighthouse offers only cancel.
        Assert.Equal(new[] { T("cancel_interaction") }, scene.Options());
    }

    [Fact]
    public void TheGiantsTeachACaptainWithASparePointThroughTheSkillWindow()
    {
        TestHost.Fresh();
        Captain captain = IslandScene.Session().captain;
        IslandScene scene = Visit("ixnenex_giants");
        // The skill window is built by hand as one inactive object with one menu row and one
        // button bound to travel_time.
        GameObject windowObject = Host.UI("CharacterSkillWindow", scene.canvas);
        windowObject.SetActive(false);
        CharacterSkillWindow window = scene.controls.characterPerkWindow = windowObject.AddComponent<CharacterSkillWindow>();
        window.spareKnwoledgePoints = Host.UI("SparePoints", windowObject).AddComponent<TextMeshProUGUI>();
        window.characterMenu = Host.Menu("SkillMenu", windowObject, 1);
        SkillUpgradeButton skill = window.characterMenu.rows[0].buttons[0].gameObject.AddComponent<SkillUpgradeButton>();
        skill.skill_id = "travel_time";
        skill.levelIndicator = skill.GetComponentInChildren<TextMeshProUGUI>(true);

        scene.OpenMenu("ixnenex_giants");
        // Without a spare point the giants show only the come-back line.
        Assert.Equal(new[] { T("come_back_when_you_have_level") }, Labels());
        scene.Press(T("cancel_interaction"));
        Assert.True(IslandScene.MenusClosed());

        // 120 experience gives the captain the one spare point that learning needs.
        captain.captainExp.GainExp(120);
        scene.OpenMenu("ixnenex_giants");
        scene.Press(T("start_learning"));
        // Learning opens the skill window, and the button is pressed only once its menu takes
        // input.
        Assert.True(EngineLoop.RunUntil(() => window.characterMenu.interactable, 120));
        skill.OnPress();
        // One press spends the point on travel_time level 1, leaving no spare points.
        Assert.Equal(1, captain.gameSkills.getSkill("travel_time").level);
        Assert.Equal(0, captain.GetSparePoints());
    }
}
