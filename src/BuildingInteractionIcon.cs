/*
 * Shows a tappable icon over an island building that opens the building's interaction menu. Init
 * makes the icon transparent and subscribes it to ship messages, and a ship_docked message fades
 * it in. A click while no menu is open briefly swaps to the pressed sprite and calls ShowMenu,
 * which enforces the tutorial order before asking BuildingProcessorFactory for the tile's
 * interactor and opening BuildingInteractionMenu with its options. Each frame Update restores the
 * sprite after a press and pulses a glow on the guild, fuel depot or trade post when the tutorial
 * step or open quests point the player there.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BuildingInteractionIcon : MonoBehaviour, ObserverEngine.ObserverListener
{
    public Sprite pressedSprite;
    /// <summary>
    /// Captured in Init from the renderer's starting sprite, so Init must run before a press can be
    /// undone.
    /// </summary>
    private Sprite unpressedSprite;
    public IslandTileStruct islandTile { get; protected set; }

    /// <summary>
    /// Seconds left showing pressedSprite; set to 0.5 on a click and counted down in Update.
    /// </summary>
    private float pressedTime;
    private SpriteRenderer sr;

    public SpriteRenderer glow;

    public void Init(IslandTileStruct _islandTile)
    {
        sr = this.GetComponent<SpriteRenderer>();
        // Starts fully transparent; the glow alpha is scaled by this alpha, so the glow stays
        // hidden until FadeIn has run too.
        sr.color = new Color(1, 1, 1, 0);
        unpressedSprite = sr.sprite;
        this.islandTile = _islandTile;
        ObserverEngine.instance.AddListener("ship_info", this);
    }

    public void OnMouseDown()
    {
        // Clicks are ignored while any menu is on the MenuManager stack.
        if (!MenuManager.currentManager.hasMenuOpen())
        {
            MusicHolder.instance.PlayButtonConfirm();
            pressedTime = 0.5f;
            sr.sprite = pressedSprite;            
            ShowMenu();
        }        
    }

    public void ShowMenu()
    {
        Profile profile = Profile.getInstance();
        // These checks enforce the tutorial order. Before GET_GUILD_TASK_WAIT only the fuel depot
        // responds, then only the guild until GOT_GUILD_TASK, and from VISIT_MARKET to COMPLETE_QUEST
        // only the trade post.
        if (profile.activeSession.tutorialStep < GameSession.TUTORIAL_STEP.GET_GUILD_TASK_WAIT && islandTile.buildingType != "ixnenex_fueldepot")
        {
            ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("fuel_the_ship_first"));
            return;
        }
        else if (profile.activeSession.tutorialStep >= GameSession.TUTORIAL_STEP.GET_GUILD_TASK_WAIT && profile.activeSession.tutorialStep < GameSession.TUTORIAL_STEP.GOT_GUILD_TASK && islandTile.buildingType != "ixnenex_tradeguild")
        {
            ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("get_the_guild_task_first"));
            return;
        }
        else if (profile.activeSession.tutorialStep >= GameSession.TUTORIAL_STEP.VISIT_MARKET && profile.activeSession.tutorialStep < GameSession.TUTORIAL_STEP.COMPLETE_QUEST && islandTile.buildingType != "ixnenex_tradepost")
        {
            ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("purchase_wood_at_the_trade_post"));
            return;
        }

        // Only tiles for which the factory returns an interactor open a menu; otherwise the click
        // ends after the sound and the pressed sprite.
        BuildingProcessor.BuildingInteractor activeInteractor = BuildingProcessorFactory.GetTileProcessor(islandTile);
        if (activeInteractor != null)
        {
            // When the building is more than 25 units sideways from the camera, the camera pans to
            // it in 0.1 seconds and the menu opens once the pan finishes.
            if (Mathf.Abs(Camera.main.transform.position.x - this.transform.position.x) > 25)
            {
                Camera.main.transform.DOMoveX(transform.position.x, 0.1f).OnComplete(() =>
                {
                    BuildingInteractionMenu.activeMenu.Init(activeInteractor.getBuildingOptions());
                });
            } 
            else
            {
                BuildingInteractionMenu.activeMenu.Init(activeInteractor.getBuildingOptions());
            }
        }
    }

    public void Update()
    {
        if (pressedTime > 0)
        {
            pressedTime -= Time.deltaTime;
            if (pressedTime <= 0)
            {
                GetComponent<SpriteRenderer>().sprite = unpressedSprite;
            }
        }

        // Only these three building types ever touch their glow; icons for other buildings skip
        // the whole block.
        if (islandTile != null && 
            (islandTile.buildingType == "ixnenex_tradeguild" 
                || islandTile.buildingType == "ixnenex_fueldepot"
                || islandTile.buildingType == "ixnenex_tradepost"
            ) 
        ){
            Profile profile = Profile.getInstance();

            // Then determining which kind of halo to have, is if we need to visit them for the tutorial steps
            // There are three scenarios that this hits
            if ((profile.activeSession.tutorialStep == GameSession.TUTORIAL_STEP.GET_GUILD_TASK_WAIT && islandTile.buildingType == "ixnenex_tradeguild") || 
                (profile.activeSession.tutorialStep == GameSession.TUTORIAL_STEP.FUEL_THE_SHIP_WAIT && islandTile.buildingType == "ixnenex_fueldepot") ||
                ((profile.activeSession.tutorialStep == GameSession.TUTORIAL_STEP.VISIT_MARKET && islandTile.buildingType == "ixnenex_tradepost") ||
                   (profile.activeSession.tutorialStep == GameSession.TUTORIAL_STEP.TASK_SELL_WAITING && islandTile.buildingType == "ixnenex_tradepost")))
            {
                if (glow != null)
                {
                    glow.gameObject.SetActive(true);
                    // The alpha pulses with |sin(4t)| in real time, repeating about every 0.79
                    // seconds; with the icon fully faded in it ranges from 0.25 to 1, and at icon
                    // alpha 0.5 from 0.125 to 0.5.
                    glow.color = new Color(1, 1, 1, sr.color.a * (0.25f + 0.75f * Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup * 4))));
                }
            } 
            else if (islandTile.buildingType == "ixnenex_tradeguild")
            {             
                //If we have quests, and they aren't completed, we need to glow the guild
                List<QuestGenerator.Quest> quests = profile.activeSession.GetQuest(islandTile.islandId, islandTile.tileId);

                // Quests are looked up by this tile's island and tile ids.
                if (quests != null)
                {
                    // Off unless a quest below switches it on again this frame.
                    glow.gameObject.SetActive(false);
                    for (int i = 0; i < quests.Count; i++)
                    {
                        // The guild glows when any quest returns a completion state other than the
                        // enum default.
                        if (quests[i].CanComplete(profile) != default(QuestGenerator.Quest.COMPLETION_STATUS))
                        {
                            glow.gameObject.SetActive(true);
                            glow.color = new Color(1, 1, 1, sr.color.a * (0.25f + 0.75f * Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup * 4))));
                            break;
                        }
                    }
                }
                else if (glow.gameObject.activeInHierarchy)
                {
                    // With no quest list the glow is switched off only if it is currently shown.
                    glow.gameObject.SetActive(false);
                }
            }
            else if (glow != null && glow.gameObject.activeInHierarchy)
            {
                glow.gameObject.SetActive(false);
            }
        }

    }

    public void Receive(ObserverEngine.ObserverMessage message)
    {
        if (message.key == "ship_docked")
        {
            // Other message keys are ignored.
            FadeIn();
        }
    }

    public void FadeIn()
    {
        // Tweens the renderer color to opaque white over 2.5 seconds, which also raises the glow
        // alpha with it.
        sr.DOColor(Color.white, 2.5f);
    }
}
