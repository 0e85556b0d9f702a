/*
 * Shows the interaction menu for a building tile. Init opens the panel through MenuManager and
 * calls Refresh, which rebuilds the rows from a BuildingProcessor.BuildingOptionList. Refresh puts
 * one entry per active quest on the tile at the front, then either lists the tile's options and an
 * upgrade entry or, when CanOperate fails, crew-sending entries, and ends with a cancel entry.
 * AddOption creates each row from a pool, either as a selectable BuildingOptionUI or as a plain
 * label kept in otherElements. The action methods change the session and then close the menu, and
 * Awake registers the instance as activeMenu.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildingInteractionMenu : MonoBehaviour
{
    public static Vector2 hiddenPos = new Vector2(0, -1024);
    public GameObject optionPrefab;
    public GameObject blankTextPrefab;
    public Transform menuContainer;
    public GamepadMultiRowMenu menu;

    public TextMeshProUGUI header;
    public Image characterImage;
    public GraduallyFillingText fillingText;
    /// <summary>
    /// Gamepad row for the next selectable option. Refresh resets it, and only selectable rows
    /// advance it, so labels take no gamepad row.
    /// </summary>
    private int yIndex;

    /// <summary>
    /// Offset of the first option row: row i sits at (33, -96 - i * 64).
    /// </summary>
    private const float BASE_OPTION_X = 33f;
    private const float BASE_OPTION_Y = 96f;
    public BuildingProcessor.BuildingOptionList options;
    public List<GameObject> otherElements = new List<GameObject>();
    /// <summary>
    /// Set in Awake. ShowQuestInfo and the quest completion methods go through this instance.
    /// </summary>
    public static BuildingInteractionMenu activeMenu;


    void Awake()
    {
        activeMenu = this;

        // The panel starts hidden until Init opens it through MenuManager.
        gameObject.SetActive(false);
    }

    public void HideCharacter()
    {
        characterImage.gameObject.SetActive(false);
    }

    public void ShowCharacter(string key, string text)
    {
        // An empty key hides the portrait. Any other key shows the portrait and starts filling in
        // the text.
        if (key == string.Empty)
        {
            characterImage.gameObject.SetActive(false);
        }
        else
        {
            characterImage.gameObject.SetActive(true);
            fillingText.Init(text, false);
        }
    }

    public void AddOption(BuildingProcessor.BuildingOption optionData, Vector2 position, int index)
    {
        GameObject optionPrefabToUse = optionPrefab;
        // Label rows use the label prefab and move to x = 0, keeping only the row's height.
        if (optionData.blankText)
        {
            optionPrefabToUse = blankTextPrefab;
            position = new Vector2(0, position.y);
        }



        // Pooled rows are reparented under the container with their scale reset, then placed by
        // anchored position.
        GameObject newButtonObj = IxnenexPoolManager.Create(optionPrefabToUse, menuContainer.transform.position, Quaternion.identity);

        newButtonObj.transform.SetParent(menuContainer);
        newButtonObj.transform.localScale = Vector3.one;

        ((RectTransform)newButtonObj.transform).anchoredPosition = position;

        // Labels go into otherElements so the next Refresh can return them to the pool. Selectable
        // rows join the gamepad menu at the next yIndex row.
        if (optionData.blankText)
        {
            
            newButtonObj.GetComponentInChildren<TextMeshProUGUI>().text = optionData.name;
            otherElements.Add(newButtonObj);
        }
        else
        {
            newButtonObj.GetComponent<BuildingOptionUI>().Init(optionData.icon, optionData.name, optionData.clickCallback, optionData.hoverCallback);
            menu.Add(newButtonObj.GetComponent<Selectable>(), yIndex++);
        }

    }


    /// <summary>
    /// Opening starts before Refresh fills the rows. The open callback shows the selection
    /// indicator and calls RefreshIndicator.
    /// </summary>
    public void Init(BuildingProcessor.BuildingOptionList options)
    {
        MenuManager.OpenWithOverlay(gameObject, menuContainer.gameObject, menu, hiddenPos, delegate
        {
            menu.selectionIndicator.transform.localScale = Vector3.one;
            menu.RefreshIndicator();
            
        });
        HideCharacter();
        Refresh(options);
    }

    /// <summary>
    /// Hides the selection indicator and closes with no callback. The cancel entry uses it as its
    /// click action, and the worker and upgrade actions call it when they finish.
    /// </summary>
    public void CloseMenuNoCallback()
    {
        menu.selectionIndicator.transform.localScale = Vector3.zero;
        CloseMenu(null);
    }

    /// <summary>
    /// True when the list has no tile, when the island is not owned by the player, or when the tile
    /// has at least as many people assigned as it needs. With 3 needed and 2 assigned it returns
    /// false, and Refresh then shows the crew entries.
    /// </summary>
    public bool CanOperate(BuildingProcessor.BuildingOptionList temporaryOptions)
    {
        return temporaryOptions.tile == null || Profile.getInstance().activeSession.currentMap.islands[options.tile.islandId].ownership != IslandMapStruct.Ownership.ByPlayer

            || Profile.getInstance().activeSession.currentMap.islands[options.tile.islandId].ownership == IslandMapStruct.Ownership.ByPlayer && !(temporaryOptions.tile.peopleToOperate > temporaryOptions.tile.peopleAssigned);
    }

    /// <summary>
    /// Hides the portrait and any hint, then closes through MenuManager, which receives the
    /// optional callback.
    /// </summary>
    public void CloseMenu(MenuManager.OnActionCallback onCloseCallback)
    {
        HideCharacter();
        EffectDirector.activeDirector.HideHint();
        MenuManager.CloseWithOverlay(gameObject, menuContainer.gameObject, menu, hiddenPos, onCloseCallback);

    }

    /// <summary>
    /// Stores the list and rebuilds every row. enableIndicator chooses whether the selection
    /// indicator is visible right away.
    /// </summary>
    public void Refresh(BuildingProcessor.BuildingOptionList _options, bool enableIndicator = false )
    {
        this.options = _options;
        if (enableIndicator)
        {
            menu.selectionIndicator.transform.localScale = Vector3.one;
        }
        else
        {
            menu.selectionIndicator.transform.localScale = Vector3.zero;
        }
        // Resets the row counter, activates the indicator object and clears the menu's buttons
        // before rebuilding.
        yIndex = 0;
        menu.selectionIndicator.gameObject.SetActive(true);
        menu.ClearButtons(true, true);

        // Labels from the previous refresh are returned to the pool and forgotten.
        for (int i = 0; i < otherElements.Count; i++)
        {
            IxnenexPoolManager.Return(otherElements[i].gameObject);
        }
        otherElements.Clear();
        // Quests tied to this island and tile. Each becomes a TRADE entry inserted at the front of
        // options.options, so later quests end up above earlier ones.
        List<QuestGenerator.Quest> activeQuests = Profile.getInstance().activeSession.GetQuest(options.tile.islandId, options.tile.tileId);
        if (activeQuests != null)
        {
            for (int i = 0; i < activeQuests.Count; i++)
            {
                QuestGenerator.Quest thisQuest = activeQuests[i];
                if (thisQuest != null)
                {
                    QuestGenerator.Quest.COMPLETION_STATUS status = thisQuest.CanComplete(Profile.getInstance());
                    if (status == QuestGenerator.Quest.COMPLETION_STATUS.COMPLETE_FULLY)
                    {
                        // qIdx copies the shared loop variable for each iteration, so each
                        // delegate refers to its own quest and not to the final value of i.
                        int qIdx = i;
                        options.options.Insert(0, new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.TRADE, string.Format(TranslationHandler.Translate("complete_quest"), thisQuest.GetName()), delegate
                        {
                            CompleteQuest(activeQuests[qIdx]);
                        }, delegate ()
                        {
                            ShowQuestInfo(activeQuests[qIdx]);
                        }));
                    }
                    else if (status == QuestGenerator.Quest.COMPLETION_STATUS.COMPLETE_CURRENT_STEP)
                    {

                        // A COMPLETE_CURRENT_STEP status is handled as a multi-layer quest. The
                        // entry is labelled with the current step name and completes only that
                        // step.
                        QuestGenerator.MultiLayerQuest multiLayer = (QuestGenerator.MultiLayerQuest)thisQuest;
                        int qIdx = i;
                        options.options.Insert(0, new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.TRADE, multiLayer.GetCurrentStepName(), delegate
                        {
                            CompleteQuestPart(activeQuests[qIdx]);

                        }, delegate ()
                        {
                            ShowQuestInfo(activeQuests[qIdx]);
                        }));
                    }
                    else
                    {
                        int qIdx = i;
                        // Quests not yet ready get an entry with no click action; selecting it
                        // still shows the quest's character line.
                        options.options.Insert(0, new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.TRADE, string.Format(TranslationHandler.Translate("requirements_not_met"), thisQuest.GetName()), null, delegate ()
                        {
                            ShowQuestInfo(activeQuests[qIdx]);
                        }));
                    }
                }
            }
        }


        int numberOfPossibleElements = options.options.Count + 1;
        int optionIndex = 0;


        // Row height in pixels. Each row's y is -96 - index * 64, so the third row (index 2) sits
        // at -224.
        float height = 64;
        if (CanOperate(options))
        {

            // optionIndex keeps its value after this loop, so the upgrade and cancel rows follow
            // the listed options.
            for (optionIndex = 0; optionIndex < options.options.Count; optionIndex++)
            {
                AddOption(options.options[optionIndex], new Vector2(BASE_OPTION_X, -BASE_OPTION_Y - (optionIndex * height)), optionIndex);
            }




            if (options.tile != null)
            {
                // The upgrade entry needs a player-owned island, a building type in
                // POSSIBLE_BUILDINGS and a level below its maxLevel. The label names the next
                // level.
                if(Profile.getInstance().activeSession.currentMap.islands[options.tile.islandId].ownership == IslandMapStruct.Ownership.ByPlayer &&
                    BuildingRequirements.POSSIBLE_BUILDINGS.ContainsKey(options.tile.buildingType) 
                    && options.tile.buildingLevel < BuildingRequirements.POSSIBLE_BUILDINGS[options.tile.buildingType].maxLevel)
                {
                    AddOption(new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.POWER, string.Format(TranslationHandler.Translate("upgrade_to_level"), TranslationHandler.Translate(options.tile.buildingType), options.tile.buildingLevel + 1), UpgradeBuilding, ShowHoverTooltip), new Vector2(BASE_OPTION_X, -BASE_OPTION_Y - (optionIndex * height)), optionIndex++);
                }
            }



        }
        else
        {
            GameSession session = Profile.getInstance().activeSession;
            // The first row reports the missing crew, peopleToOperate minus peopleAssigned; 5
            // needed and 2 assigned shows 3.
            AddOption(new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.CANCEL, string.Format(TranslationHandler.Translate("island_needs_x_crew"), options.tile.peopleToOperate - options.tile.peopleAssigned), null, null, true), new Vector2(BASE_OPTION_X, -BASE_OPTION_Y - (optionIndex * height)), optionIndex++);
            // Sending one worker needs more than 1 crew on the ship, and sending all needs more
            // than 2. Both actions leave the ship at least one crew member when it cannot cover
            // the whole need.
            if (session.getPlayerShip().crew > 1)
            {
                AddOption(new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.RECRUIT, TranslationHandler.Translate("send_one_worker"), SendOneWorker, null), new Vector2(BASE_OPTION_X, -BASE_OPTION_Y - (optionIndex * height)), optionIndex++);
                if (session.getPlayerShip().crew > 2)
                {
                    // Both branches call SendAllYouCan. Only the label differs, depending on
                    // whether the ship has more crew than the tile needs.
                    if (session.getPlayerShip().crew > options.tile.getNeededPeopleAmount())
                    {
                        AddOption(new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.RECRUIT,
                            TranslationHandler.Translate("send_all_necessary_workers"), SendAllYouCan), new Vector2(BASE_OPTION_X, -BASE_OPTION_Y - (optionIndex * height)), optionIndex++);
                    }
                    else
                    {
                        AddOption(new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.RECRUIT,
                            TranslationHandler.Translate("send_all_you_can"), SendAllYouCan), new Vector2(BASE_OPTION_X, -BASE_OPTION_Y - (optionIndex * height)), optionIndex++);
                    }



                }

            }
            else
            {
                // With one crew member or fewer, only a label says that the island and the ship
                // both need crew.
                AddOption(new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.CANCEL, TranslationHandler.Translate("island_and_ship_need_crew"), null, null, true), new Vector2(BASE_OPTION_X, -BASE_OPTION_Y - (optionIndex * height)), optionIndex++);

            }


        }
        // The cancel row is always last, and optionIndex does not advance after it.
        AddOption(new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.CANCEL, TranslationHandler.Translate("cancel_interaction"),
            CloseMenuNoCallback, delegate ()
            {
                HideCharacter();
            }),
            new Vector2(BASE_OPTION_X, -BASE_OPTION_Y - (optionIndex * height)), optionIndex);


        // The header shows the list's welcome message, and the indicator is moved to match the
        // rebuilt rows.
        header.text = options.welcomeMessage;
        menu.RefreshIndicator();
    }


    /// <summary>
    /// Moves one crew member from the ship to the tile and closes. It is offered only when the ship
    /// has more than one.
    /// </summary>
    public void SendOneWorker()
    {
        ShipData playerShip = Profile.getInstance().activeSession.getPlayerShip();
        playerShip.RemoveCrew(1);
        options.tile.peopleAssigned++;
        CloseMenuNoCallback();

    }

    public void SendAllYouCan()
    {
        ShipData playerShip = Profile.getInstance().activeSession.getPlayerShip();
        // If the ship has more crew than needed, exactly the missing amount is sent and the tile
        // becomes fully staffed; otherwise all but one crew member go. Need 3 with crew 5 sends 3;
        // need 4 with crew 3 sends 2.
        if (options.tile.getNeededPeopleAmount() < playerShip.crew)
        {
            playerShip.RemoveCrew(options.tile.getNeededPeopleAmount());
            options.tile.peopleAssigned = options.tile.peopleToOperate;
        }
        else
        {
            int amountToSend = playerShip.crew - 1;
            playerShip.RemoveCrew(amountToSend);
            options.tile.peopleAssigned += amountToSend;
        }
        CloseMenuNoCallback();

    }


    public void UpgradeBuilding()
    {
        if (options.tile != null)
        {
            Profile profile = Profile.getInstance();

            // Cost of the next level, adjusted by the captain's upgrade efficiency skill
            // percentage. ShowHoverTooltip computes the same cost for display.
            ResourceCostHint.ResourceCostRecord[] cost = BuildingRequirements.POSSIBLE_BUILDINGS[options.tile.buildingType].getUpgradeCost(options.tile.buildingLevel +1, profile.activeSession.captain.gameSkills.availableSkills[GameSkills.UPGRADE_EFFICIENCY_SKILL_ID].getPercentageBasedOnLevelEffects());
            // Affordability is checked against session resources and the ship's main container
            // before paying. If the player cannot afford it, only a toast appears, and the menu
            // closes either way.
            if (ResourceCostHint.CanAfford(cost, profile.activeSession.resources, profile.activeSession.getPlayerShip().mainShipContainer))
            {
                MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.purchaseDoneSound, 1, 1, 0.5f, true);

                ResourceCostHint.Purchase(cost, profile.activeSession.resources, profile.activeSession.getPlayerShip().mainShipContainer);
                options.tile.Upgrade();
            }
            else
            {
                ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("cant_afford_building_upgrade"), false, false);
            }

        }
        CloseMenuNoCallback();

    }



    /// <summary>
    /// Creates the resource cost hint on the menu container and fills it with the next level's
    /// cost, so prices show while the upgrade entry is selected.
    /// </summary>
    public void ShowHoverTooltip()
    {
        GameObject hint = EffectDirector.activeDirector.ShowHint( EffectDirector.activeDirector.resourceCostHintPrefab, menuContainer.transform as RectTransform,  menuContainer.transform.position, TranslationHandler.Translate(options.tile.buildingType),string.Empty, true, new Vector2(0, 0.5f), menuContainer.transform as RectTransform, new Vector2(0.5f, 0), false);
        hint.GetComponent<ResourceCostHint>().Init(TranslationHandler.Translate(options.tile.buildingType), string.Format(TranslationHandler.Translate("upgrade_to_level"), TranslationHandler.Translate(options.tile.buildingType), options.tile.buildingLevel + 1), BuildingRequirements.POSSIBLE_BUILDINGS[options.tile.buildingType].getUpgradeCost(options.tile.buildingLevel + 1, Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.UPGRADE_EFFICIENCY_SKILL_ID].getPercentageBasedOnLevelEffects()), Profile.getInstance().activeSession.resources, Profile.getInstance().activeSession.getPlayerShip().mainShipContainer);
    }

    /// <summary>
    /// Shows the quest giver's portrait and translated line through activeMenu. A quest with an
    /// empty character name changes nothing.
    /// </summary>
    public void ShowQuestInfo(QuestGenerator.Quest activeQuest)
    {
        string charKey = activeQuest.GetCharName();
        if (charKey != string.Empty)
        {
            activeMenu.ShowCharacter(charKey, TranslationHandler.Translate(activeQuest.GetCharLine()));
        }
    } 
    /// <summary>
    /// Checks the status again before acting, since the entry was built earlier. On success it
    /// plays the quest effect, animates the stage, completes the step and toasts the step name. The
    /// menu closes whether or not the step completed.
    /// </summary>
    public void CompleteQuestPart(QuestGenerator.Quest activeQuest)
    {
        GameSession session = Profile.getInstance().activeSession;

        QuestGenerator.MultiLayerQuest mLayerQuest = (QuestGenerator.MultiLayerQuest)activeQuest;

        if (activeQuest != null && mLayerQuest.CanComplete(Profile.getInstance()) == QuestGenerator.Quest.COMPLETION_STATUS.COMPLETE_CURRENT_STEP)
        {
            GameObject destIsland = LocalMapScene.instance.islandRenderer.islandList[mLayerQuest.GetTargetTileId()];
            // The target island's position is converted to screen space, so the effect flies from
            // it to a point offset from the quest button.
            EffectDirector.activeDirector.TakeQuestEffect(Camera.main.WorldToScreenPoint(destIsland.transform.position), ResourceGatheringSceneControls.instance.bottomActionMenu.questButton.transform.position + new Vector3(-32 , 32));

            QuestAnimator.AnimateQuestStage(mLayerQuest);
            mLayerQuest.CompleteStep(Profile.getInstance());

            MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.questDone, 1, 1, 1, true);

            // Read after CompleteStep, so the toast names the step that is now current.
            ToastPanel.activeToastPanel.Show(mLayerQuest.GetCurrentStepName(), true, false);
        }
        activeMenu.CloseMenu(null);
    }
    /// <summary>
    /// Checks again that the quest can be fully completed. It then grants gold, tickets and
    /// experience, plays effects, raises the origin faction's reputation and removes the quest; the
    /// menu closes in every case.
    /// </summary>
    public void CompleteQuest(QuestGenerator.Quest activeQuest)
    {
        GameSession session = Profile.getInstance().activeSession;
        

        if (activeQuest != null && activeQuest.CanComplete(Profile.getInstance()) == QuestGenerator.Quest.COMPLETION_STATUS.COMPLETE_FULLY)
        {
            QuestAnimator.AnimateQuestStage(activeQuest);
            activeQuest.Complete(Profile.getInstance());
            AchievementWrapper.Complete(AchievementWrapper.AType.COMPLETED_A_QUEST);
            session.resources.ChangeMoneyBy(activeQuest.goldReward);
            session.resources.ChangeResourceBy(ResourceHolder.RESOURCE_TYPE.GUILD_TICKET, activeQuest.ticketReward);

            MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.questDone, 1, 1, 1, true);


            EffectDirector.activeDirector.FlyUpCoins(LocalMapScene.instance.islandRenderer.islandList[options.tile.tileId].gameObject, EffectDirector.activeDirector.uiGoldPanel, 7, 2);
            // At most 5 ticket objects fly up, whatever the reward; a reward of 12 tickets shows
            // 5.
            EffectDirector.activeDirector.FlyUpObject(EffectDirector.activeDirector.flyingTicketPrefab, null, 0.6f, LocalMapScene.instance.islandRenderer.islandList[options.tile.tileId].gameObject, EffectDirector.activeDirector.uiTicketPanel, Mathf.Min(activeQuest.ticketReward, 5), 2);

            session.captain.captainExp.GainExp(activeQuest.expReward);

            // The faction comes from the tile where the quest originated. An empty key means no
            // reputation change.
            string faction = session.currentMap.islands[activeQuest.originIslandId].tiles[activeQuest.originIslandTile].getFactionKey();
            Debug.Log("Faction Key?" + faction);

            if (faction != string.Empty)
            {


                // Reputation rises by the quest's experience reward. The panel appears only when
                // the result amount is positive.
                FactionRelationship.Faction.ReputationIncreaseResult result = session.currentMap.factions.availableFactions[faction].IncreaseReputation(activeQuest.expReward);


                Debug.Log("New rep?" + result.amount  + " Got to new level?" + result.reachedNewRep);
                if (result.amount > 0)
                {
                    FactionPanel.activeFactionPanel.Show(string.Format(TranslationHandler.Translate("reputation_rank"), session.currentMap.factions.availableFactions[faction].factionName, TranslationHandler.Translate(result.repLevel.relationshipLevelNameKey)), 3, result);
                }
            }

            // The quest is removed last, after every reward has been read from it.
            session.RemoveQuest(activeQuest);







        }
        activeMenu.CloseMenu(null);
    }
}
