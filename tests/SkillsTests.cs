// The captain's experience and skills.
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkillsTests
{
    /// <summary>
    /// The island scene's part for the skill window: the profile with its first session active,
    /// sound, the toast panel, the menu manager and the window, one skill button per id.
    /// </summary>
    private static CharacterSkillWindow SkillWindow(params string[] skillIds)
    {
        // Starts from a fresh host with session 0 active, so the captain the tests read belongs to
        // that session.
        StartSession();
        MusicHandler music = Host.Music(1);
        music.Connect(Profile.getInstance().settings);
        new GameObject("MusicHolder").AddComponent<MusicHolder>();
        new GameObject("MenuManager").AddComponent<MenuManager>();

        GameObject canvas = Host.UI("Canvas", null);
        // The toast panel is built inactive and gets its image and text before it is activated, so
        // its Unity start-up callbacks run with those fields in place.
        GameObject toastObject = Host.Inactive("ToastPanel", canvas);
        ToastPanel toast = toastObject.AddComponent<ToastPanel>();
        toast.img = toastObject.AddComponent<Image>();
        toast.toastText = Host.UI("Text", toastObject).AddComponent<TextMeshProUGUI>();
        toastObject.SetActive(true);

        // The window stays inactive when this helper returns; each test opens it with Show once
        // its skill buttons are set up.
        GameObject windowObject = Host.Inactive("CharacterSkillWindow", canvas);
        CharacterSkillWindow window = windowObject.AddComponent<CharacterSkillWindow>();
        window.spareKnwoledgePoints = Host.UI("SparePoints", windowObject).AddComponent<TextMeshProUGUI>();
        // Host.Menu is asked for one row per skill id, and each row's first button becomes that
        // skill's upgrade button below.
        window.characterMenu = Host.Menu("SkillMenu", windowObject, skillIds.Length);
        for (int i = 0; i < skillIds.Length; i++)
        {
            GameObject b = window.characterMenu.rows[i].buttons[0].gameObject;
            SkillUpgradeButton button = b.AddComponent<SkillUpgradeButton>();
            button.skill_id = skillIds[i];
            // The true argument includes inactive children, which is needed because the window is
            // still inactive at this point.
            button.levelIndicator = b.GetComponentInChildren<TextMeshProUGUI>(true);
        }
        return window;
    }

    private static void StartSession()
    {
        TestHost.Fresh();
        // The resource loader is created inactive and activated before the session is set.
        Host.LoadResourceTable(Host.Inactive("ResourceLoader")).gameObject.SetActive(true);
        Profile.getInstance().SetSession(0);
    }


    [Fact]
    public void AtTheGiantsAPressedSkillSpendsTheSparePointOfALevelGained()
    {
        // There is one button, for travel_time, whose indicator shows a maximum level of 2
        // ("0/2").
        CharacterSkillWindow window = SkillWindow("travel_time");
        Captain captain = Profile.getInstance().activeSession.captain;
        GameObject badgeObject = Host.Inactive("UnspentSkillpoints");
        UnspentSkillpointDisplay badge = badgeObject.AddComponent<UnspentSkillpointDisplay>();
        badge.displayText = Host.UI("Text", badgeObject).AddComponent<TextMeshProUGUI>();
        badgeObject.SetActive(true);
        // With no spare points the badge is hidden by scaling it to zero.
        Assert.Equal(Vector3.zero, badge.transform.localScale);

        // 150 passes the level-0 cap of 120, giving level 1 with 30 experience left and one spare
        // point, so the badge shows "1".
        captain.captainExp.GainExp(150);
        Assert.Equal(Vector3.one, badge.transform.localScale);
        Assert.Equal("1", badge.displayText.text);

        // Show(true) is the at-the-giants case this test covers, and 30 frames let the window fill
        // its texts.
        window.Show(true);
        EngineLoop.RunFrames(30);
        Assert.Equal("Skill points: 1", window.spareKnwoledgePoints.text);
        SkillUpgradeButton button = window.GetComponentInChildren<SkillUpgradeButton>();
        Assert.Equal("0/2", button.levelIndicator.text);

        // The press spends the point: level goes from 0 to 1 and spare points from 1 to 0, and
        // every display updates within the same call, with no frames run.
        button.OnPress();

        Assert.Equal(1, captain.gameSkills.getSkill("travel_time").level);
        Assert.Equal(0, captain.GetSparePoints());
        Assert.Equal("1/2", button.levelIndicator.text);
        Assert.Equal("Skill points: 0", window.spareKnwoledgePoints.text);
        Assert.Equal("You learned a new skill!", ToastPanel.activeToastPanel.toastText.text);
        // Once no spare points are left, the badge is scaled back to zero.
        Assert.Equal(Vector3.zero, badge.transform.localScale);
    }

    [Fact]
    public void SkillButtonRefusesWithoutSparePointsAwayFromTheGiantsAndAtMaxLevel()
    {
        CharacterSkillWindow window = SkillWindow("recruiter");
        Captain captain = Profile.getInstance().activeSession.captain;
        UnlockableSkill recruiter = captain.gameSkills.getSkill("recruiter");
        // Show(false) is the away-from-the-giants case, so the button refuses even when points are
        // available.
        window.Show(false);
        SkillUpgradeButton button = window.GetComponentInChildren<SkillUpgradeButton>();
        TextMeshProUGUI toast = ToastPanel.activeToastPanel.toastText;

        // At level 0 with no experience there is no spare point, and that refusal comes first.
        button.OnPress();
        Assert.Equal("You need more experience to learn this.", toast.text);
        Assert.Equal(0, recruiter.level);

        // 120 + 230 + 10 crosses the level-0 and level-1 caps, giving level 2 with two spare
        // points, so the next refusal is about the place.
        captain.captainExp.GainExp(120 + 230 + 10);
        button.OnPress();
        Assert.Equal("Only the giants can teach you this. Visit them.", toast.text);
        Assert.Equal(0, recruiter.level);

        // Init(true) puts the button in its at-the-giants state without reopening the window.
        button.Init(true);
        button.OnPress();
        // The press before this one learned the skill; clearing the toast shows that the press at
        // max level writes nothing.
        toast.text = "";
        button.OnPress();
        // recruiter's max level is 1, so the second press leaves level 1 and the one remaining
        // spare point unchanged.
        Assert.Equal(1, recruiter.level);
        Assert.Equal(1, captain.GetSparePoints());
        Assert.Equal("", toast.text);
    }

    [Fact]
    public void OneLargeGainLevelsUpSeveralTimesAndSendsOneExpMessage()
    {
        TestHost.Fresh();
        MessageRecorder heard = new MessageRecorder();
        // The recorder is registered before any gain, so it receives every message on the
        // experience channel.
        ObserverEngine.instance.AddListener(ExpGainer.EXP_CHANNEL, heard);
        ExpGainer exp = new ExpGainer();

        // 100 stays under the level-0 cap of 120, so there is no level-up, yet a message is still
        // sent with the flag false.
        exp.GainExp(100);
        Assert.Equal(0, exp.getLevel());
        Assert.False((bool)heard.messages[0].data[ExpGainer.HAD_LEVEL_UP_KEY]);

        // 20 reaches 120 (level 1), 230 fills the level-1 cap (level 2) and 340 the level-2 cap
        // (level 3), leaving 5; a single GainExp call sends one message however many levels it
        // crosses.
        exp.GainExp(20 + 230 + 340 + 5);
        Assert.Equal(3, exp.getLevel());
        Assert.Equal(5, exp.getExp(), 3);
        Assert.Equal(2, heard.messages.Count);
        ObserverEngine.ObserverMessage message = heard.messages[1];
        Assert.Equal(ExpGainer.EXP_GAINED_MESSAGE_KEY, message.key);
        Assert.True((bool)message.data[ExpGainer.HAD_LEVEL_UP_KEY]);
        Assert.Equal(3, message.data[ExpGainer.LEVEL_VALUE_KEY]);
        Assert.Equal(5, (double)message.data[ExpGainer.CURRENT_EXP_KEY], 3);
    }

    [Fact]
    public void ReachingTheCapExactlyLevelsUpAndGivesASparePoint()
    {
        TestHost.Fresh();
        Captain captain = new Captain();
        // 119 is one short of the level-0 cap, so no point is given yet.
        captain.captainExp.GainExp(119);
        Assert.False(captain.HasSparePoints());

        // The first letter quest pays 120, the level-0 cap (Quest.cs:540).
        captain.captainExp.GainExp(1);

        Assert.Equal(1, captain.captainExp.getLevel());
        Assert.Equal(0, captain.captainExp.getExp(), 3);
        // Level 1 with no skills learned leaves one spare point.
        Assert.Equal(1, captain.GetSparePoints());
    }

    [Fact]
    public void SkillLevelsScaleTheirEffectsUpToTheMaxLevel()
    {
        StartSession();
        Profile profile = Profile.getInstance();
        GameSession session = profile.activeSession;
        ShipData ship = session.getPlayerShip();
        // Fuel use is read before any level is gained, so the final check is relative to it.
        float baseUse = ship.getFuelConsumptionPerSecond(profile);
        UnlockableSkill fuel = session.captain.gameSkills.getSkill("fuel_efficiency");
        Assert.Equal(0f, fuel.getPercentageBasedOnLevelEffects());

        fuel.LevelUp();
        Assert.Equal(0.1f, fuel.getPercentageBasedOnLevelEffects());
        // The third LevelUp is ignored at the max level of 2, so the effect stays at 2 × 10 % and
        // consumption becomes 1 − 0.2 = 0.8 of the base.
        fuel.LevelUp();
        fuel.LevelUp();
        Assert.Equal(2, fuel.level);
        Assert.Equal(baseUse * 0.8f, ship.getFuelConsumptionPerSecond(profile), 5);

        int tiles = session.GetMaxBuildTiles();
        // One level of island_expansion adds exactly one build tile.
        session.captain.gameSkills.getSkill("island_expansion").LevelUp();
        Assert.Equal(tiles + 1, session.GetMaxBuildTiles());
    }

    [Fact]
    public void SkillLevelsSavedByAnotherRunLoadIntoTheCaptain()
    {
        // Captain.Save output of a separate process: level 4, travel_time 2, banking 1.
        string path = Path.Combine(AppContext.BaseDirectory, "data", "captain-skills.sav");
        using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
        {
            Captain captain = new Captain(reader, 6);

            // The loader must consume the whole file, reading exactly the fields the save wrote.
            Assert.Equal(reader.BaseStream.Length, reader.BaseStream.Position);
            Assert.Equal(4, captain.captainExp.getLevel());
            Assert.Equal(2, captain.gameSkills.getSkill("travel_time").level);
            Assert.Equal(1, captain.gameSkills.GetSkillLevel(GameSkills.BANKING_SKILL_ID));
            Assert.Equal(3, captain.gameSkills.totalSkillLevel());
            // The expected 1 is level 4 less the 3 learned skill levels (2 + 1).
            Assert.Equal(1, captain.GetSparePoints());
        }
    }

    [Fact]
    public void AddQuestFillsOneEmptySlotAndHoldsAtMostThreeQuests()
    {
        // The list starts with two null slots, so AddQuest fills them in place before the list
        // grows.
        GameSession session = new GameSession { questList = new List<QuestGenerator.Quest> { null, null } };
        QuestGenerator.Quest[] quests = new QuestGenerator.Quest[4];
        for (int i = 0; i < quests.Length; i++) quests[i] = new QuestGenerator.TravelQuest(0, 0, i + 1, 0, 10, 120, 1);

        Assert.True(session.AddQuest(quests[0]));
        // The first quest takes the first null slot, and the list keeps its length of 2.
        Assert.Equal(new[] { quests[0], null }, session.questList);

        Assert.True(session.AddQuest(quests[1]));
        // quests[1] fills the second null slot and quests[2] is appended, bringing the list to
        // three, the maximum.
        Assert.True(session.AddQuest(quests[2]));
        Assert.Equal(new[] { quests[0], quests[1], quests[2] }, session.questList);
        Assert.False(session.CanAddQuest());
        // A full list refuses the fourth quest and keeps exactly MAX_QUEST_AMOUNT entries.
        Assert.False(session.AddQuest(quests[3]));
        Assert.Equal(GameSession.MAX_QUEST_AMOUNT, session.questList.Count);
    }
}
