/*
 * Shows one text label: a start-new-game prompt when there is no started session, otherwise
 * win-condition progress and gold.
 */
using UnityEngine;
using TMPro;

public class ProfileInfoDisplay : MonoBehaviour
{
    public TextMeshProUGUI info;
    
    public void Refresh(GameSession data)
    {
        if(data == null || !data.gameStarted)
        {
            info.text = TranslationHandler.Translate("start_new_game");
            return;
        }

        // The progress string is itself run through Translate, and the gold line fills the
        // translated "game_gold" format with the gold amount.
        info.text = TranslationHandler.Translate(data.currentMap.gamemodeSettings.wincondition.getProgress(data));
        info.text += "\n" + string.Format(TranslationHandler.Translate("game_gold"), data.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD));
    }
}
