/*
 * Runs the bank building, where the player moves a share of their gold into an investment number
 * kept on the BankTileStruct and takes it back out. getBuildingOptions offers 10% and 50%
 * investing when gold exceeds 10. It shows a debt line when the investment is negative, or the
 * balance with a withdraw-all option when it is at least 1. Each transaction changes gold and
 * investment, closes the menu, and then flies coins between the island and the gold panel.
 */
using UnityEngine;
using DG.Tweening;

public class BankProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
    public static GameObject bankDescriptorPrefab = null;


    public BankProcessor(IslandTileStruct relatedStruct) : base(relatedStruct) {
        if (bankDescriptorPrefab == null)
        {
            bankDescriptorPrefab = (GameObject)Resources.Load("buildinginfo/bank", typeof(GameObject));
        }
    }

    void InvestTenPercent()
    {
        InvestMoney(0.1f);
    }

    void InvestTwentyFivePercent()
    {
        InvestMoney(0.25f);
    }

    void InvestFiftyPercent()
    {
        InvestMoney(0.5f);
    }

    void InvestMoney(float percentage)
    {
        // The achievement is completed on every investment call, before any gold moves.
        AchievementWrapper.Complete(AchievementWrapper.AType.INVESTED_INTO_BANK);
        Profile p = Profile.getInstance();

        // Gold times the chosen share, kept as a double until the truncating casts below.
        double goldTaken = p.activeSession.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD) * percentage;

        BankTileStruct bankTile = tile as BankTileStruct;

        // The investment gains the truncated amount the player pays: 15 gold at 10% costs and adds 1.
        p.activeSession.resources.ChangeMoneyBy((int)(-goldTaken));
        bankTile.investment += (int)goldTaken;

        BuildingInteractionMenu.activeMenu.CloseMenu(() =>
        {
            // Coins fly from the gold panel to the island, mirroring money leaving the player.
            EffectDirector.activeDirector.FlyUpCoins(EffectDirector.activeDirector.uiGoldPanel, LocalMapScene.instance.islandRenderer.islandList[this.tile.tileId].gameObject, 7, 2);
        });
    }

    void WithdrawFiftyPercent ()
    {
        WithdrawMoney(0.5f);
    }

    void WithdrawTenPercent ()
    {
        WithdrawMoney(0.1f);
    }

    void WithdrawAll()
    {
        WithdrawMoney(1f);
    }

    void WithdrawMoney(float percentage)
    {
        Profile p = Profile.getInstance();
        BankTileStruct bankTile = tile as BankTileStruct;

        // The share is floored: an investment of 35 at 10% withdraws 3 and leaves 32, while
        // WithdrawAll returns the whole amount.
        int amountWithdrawn = Mathf.FloorToInt((float)bankTile.investment * percentage);

        p.activeSession.resources.ChangeMoneyBy(amountWithdrawn);

        bankTile.investment -= amountWithdrawn;

        BuildingInteractionMenu.activeMenu.CloseMenu(() =>
        {
            // The reverse path, island to gold panel, for money coming back.
            EffectDirector.activeDirector.FlyUpCoins(LocalMapScene.instance.islandRenderer.islandList[this.tile.tileId].gameObject, EffectDirector.activeDirector.uiGoldPanel, 7, 2);
        });
    }

    public BuildingOptionList getBuildingOptions()
    {
        BuildingOptionList optionList = new BuildingOptionList(TranslationHandler.Translate("ixnenex_bank"), tile);

        Profile p = Profile.getInstance();
        float money = p.activeSession.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD);

        BankTileStruct bankTile = tile as BankTileStruct;

        // The check is strictly above 10, so 10 gold or less gives only the "need more gold"
        // entry, which has no action. Shown amounts are floored: 57 gold displays 5 and 28.
        if (money > 10)
        {
            optionList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, string.Format(TranslationHandler.Translate("invest_ten_percent"), Mathf.FloorToInt(money / 10)), InvestTenPercent, null));
            optionList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, string.Format(TranslationHandler.Translate("invest_fifty_percent"), Mathf.FloorToInt(money / 2)), InvestFiftyPercent, null));
        }
        else
        {
            optionList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, string.Format(TranslationHandler.Translate("need_more_gold")), null, null, true));
        }

        // A negative investment is shown as money owed, with the floor negated: -12.3 floors to
        // -13 and displays 13. A value from 0 up to below 1 adds no line.
        if (bankTile.investment < -0.00001f)
        {
            optionList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, string.Format(TranslationHandler.Translate("current_money_owed"), -Mathf.FloorToInt((float)bankTile.investment)), null, null, true));
        }
        else if (bankTile.investment >= 1)
        {
            // money is reused here to hold the floored balance for both entries.
            money = (float)bankTile.investment;
            optionList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, string.Format(TranslationHandler.Translate("current_investment"), Mathf.FloorToInt(money)), null, null, true));

            optionList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, string.Format(TranslationHandler.Translate("withdraw_all"), Mathf.FloorToInt(money)), WithdrawAll, null));
        }

        return optionList;
    }

    public GameObject getDescriptor()
    {
        GameObject desc = IxnenexPoolManager.Create(bankDescriptorPrefab, Vector3.zero, Quaternion.identity);
        desc.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_bank");
        return desc;
    }
}
