/*
 * Shows the map's win-condition progress text and updates it from observer messages. Awake hides
 * the display when there is no condition or its type is NONE. Otherwise Awake subscribes to one
 * observer key chosen by the condition type and writes the starting text. Receive then sets or
 * adds to the progress, depending on the message key, and rewrites the text from the condition's
 * getProgress.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static ObserverEngine;

public class ObjectiveInfoDisplay : MonoBehaviour, ObserverListener
{
    public TextMeshProUGUI displayText;

    /// <summary>
    /// Cached in Awake, but Receive reads the condition through the profile each time instead.
    /// </summary>
    private Wincondition activeCondition;

    public void Receive(ObserverMessage message)
    {
        Profile profile = Profile.getInstance();

        if (message.key == "resource")
        {
            // Progress is the whole current gold total, not the change in gold.
            profile.activeSession.currentMap.gamemodeSettings.wincondition.SetProgress(Profile.getInstance().activeSession.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD));

            displayText.text = profile.activeSession.currentMap.gamemodeSettings.wincondition.getProgress(Profile.getInstance().activeSession);
        }
        else if (message.key == "apples")
        {

            Debug.Log("GOT THE FEED MESSAGE!");

            // Adds the amount in data[0] to the existing progress rather than replacing it.
            profile.activeSession.currentMap.gamemodeSettings.wincondition.AddToProgress((int)message.data[0]);

            displayText.text = profile.activeSession.currentMap.gamemodeSettings.wincondition.getProgress(Profile.getInstance().activeSession);
        }
        else if (message.key == "buildprogress")
        {
            // data[0] replaces the progress outright.
            profile.activeSession.currentMap.gamemodeSettings.wincondition.SetProgress((int)message.data[0]);

            displayText.text = profile.activeSession.currentMap.gamemodeSettings.wincondition.getProgress(Profile.getInstance().activeSession);
        }
    }

    private void Awake()
    {
        Profile profile = Profile.getInstance();

        activeCondition = profile.activeSession.currentMap.gamemodeSettings.wincondition;

        if (profile.activeSession.currentMap.gamemodeSettings.wincondition == null || profile.activeSession.currentMap.gamemodeSettings.wincondition.conditionType == Wincondition.ConditionType.NONE)
        {
            gameObject.SetActive(false);
        }
        else
        {
            switch (activeCondition.conditionType)
            {
                case Wincondition.ConditionType.GET_RICH:
                    // Seeds progress with the gold already held, so the first text written below
                    // is current.
                    profile.activeSession.currentMap.gamemodeSettings.wincondition.SetProgress(Profile.getInstance().activeSession.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD));
                    SingletonTemplate<ObserverEngine>.instance.AddListener("resources", this);
                        break;
                case Wincondition.ConditionType.FEED_THE_MONSTER:
                    SingletonTemplate<ObserverEngine>.instance.AddListener("monster", this);
                        break;
                case Wincondition.ConditionType.BUILD_A_LIGHTHOUSE:
                    SingletonTemplate<ObserverEngine>.instance.AddListener("lighthouse", this);
                    break;
            }

            displayText.text = profile.activeSession.currentMap.gamemodeSettings.wincondition.getProgress(Profile.getInstance().activeSession);
        }
    }
}
