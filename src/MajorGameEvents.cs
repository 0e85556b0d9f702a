/*
 * A scene component that listens on the game-state channel and the EXP_GAINED channel after
 * registering in Awake. A victory message opens the victory menu after a 2-second delay and
 * completes an achievement that depends on the win condition type. A defeat message shows the
 * defeat menu, first paying out from the first bank island if its investment is not negative. An
 * experience message shows a toast when it reports a level-up.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MajorGameEvents : MonoBehaviour, ObserverEngine.ObserverListener
{
    public const string GAME_STATE_CHANNEL = "GAME_STATE";
    public const string GAME_VICTORY_MESSAGE = "GAME_VICTORY";
    public const string GAME_DEFEAT_MESSAGE = "GAME_DEFEAT";

    public GamepadMultiRowMenu victoryMenu;
    public DefeatMenu defeatMenu;

    public void Awake()
    {
        SingletonTemplate<ObserverEngine>.instance.AddListener(GAME_STATE_CHANNEL, this);
        SingletonTemplate<ObserverEngine>.instance.AddListener("EXP_GAINED", this);
    }

    public void Receive(ObserverEngine.ObserverMessage message)
    {
        if (message.key == GAME_VICTORY_MESSAGE)
        {
            // Both checks run when the message arrives, not when the delayed callback fires.
            if (Profile.getInstance().activeSession.currentMap.gamemodeSettings.wincondition.triggered == false && victoryMenu.gameObject.activeInHierarchy == false)
            {
                DOTween.Sequence()
                    .AppendInterval(2)
                    .OnComplete(() =>
                {
                    // The menu slides in from an offset of (0, -1500). The selection indicator is
                    // hidden right after opening and is shown again, with a refresh, in the open
                    // callback.
                    MenuManager.OpenWithOverlay(victoryMenu.transform.parent.gameObject, victoryMenu.transform.GetChild(0).gameObject,
                                victoryMenu, new Vector2(0, -1500f),
                                () =>
                                {
                                    victoryMenu.selectionIndicator.gameObject.SetActive(true);
                                    victoryMenu.RefreshIndicator();
                                });
                    victoryMenu.selectionIndicator.gameObject.SetActive(false);

                    switch (Profile.getInstance().activeSession.currentMap.gamemodeSettings.wincondition.conditionType)
                    {
                        case Wincondition.ConditionType.GET_RICH:
                            AchievementWrapper.Complete(AchievementWrapper.AType.GET_RICH);
                            break;
                        case Wincondition.ConditionType.FEED_THE_MONSTER:
                            AchievementWrapper.Complete(AchievementWrapper.AType.FEED_FISH_GOD);
                            break;
                    }
                });
            }
            
        }
        else if(message.key == GAME_DEFEAT_MESSAGE)
        {
            defeatMenu.gameObject.SetActive(true); 
            // Only the first island with a bank is used, and its first tile is cast to
            // BankTileStruct.
            List<IslandMapStruct> bankIslands = Profile.getInstance().activeSession.currentMap.getIslandsWithBuilding("ixnenex_bank");
            bool failedWithLoan = true;
            int amountGiven = 0;
            if(bankIslands.Count > 0)
            {
                BankTileStruct bank = bankIslands[0].tiles[0] as BankTileStruct;
                // The small tolerance lets an investment that should be zero pass despite float
                // error.
                if(bank.investment >= -0.00001f)
                {
                    // The payout starts at twice the absolute gold amount. Under 250 it becomes
                    // 500; otherwise it doubles again. For example, gold -200 gives 400 and then
                    // 800, while gold -100 gives 200 and then 500.
                    int amount = Mathf.Abs(Profile.getInstance().activeSession.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD)) * 2;
                    if(amount < 250)
                    {
                        amount = 500;
                    }
                    else
                    {
                        amount *= 2;
                    }
                    AchievementWrapper.Complete(AchievementWrapper.AType.TOO_BIG_TO_FAIL);
                    Profile.getInstance().activeSession.resources.ChangeMoneyBy(amount);
                    // The bank gives up twice the payout. For example, an investment of 1000 with
                    // a payout of 800 ends at -600, and 600 is passed to the menu as amountGiven.
                    bank.investment -= amount * 2;
                    if(bank.investment < 0)
                    {
                        amountGiven = (int)-bank.investment;
                    }
                    failedWithLoan = false;
                }
            }
            
            defeatMenu.Show(failedWithLoan, amountGiven);
        }
        else if(message.key == "EXP_GAINED")
        {
            // Assumes every EXP_GAINED message carries a bool under HAD_LEVEL_UP_KEY.
            bool hadLevelUp = (bool)message.data[ExpGainer.HAD_LEVEL_UP_KEY];
            if (hadLevelUp)
            {
                ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("you_feel_stronger_seek_giants"), false, false);
            }
        }
    }
}
