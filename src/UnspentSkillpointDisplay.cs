/*
 * Shows the captain's spare skill points as a badge. The badge is hidden by scaling it to zero
 * when no points remain, and it refreshes on experience and skill messages.
 */
using UnityEngine;
using TMPro;

public class UnspentSkillpointDisplay : MonoBehaviour,ObserverEngine.ObserverListener
{
    public TextMeshProUGUI displayText;
    Captain captain;

    public void Awake() {
        // Only EXP_GAINED is subscribed here.
        SingletonTemplate<ObserverEngine>.instance.AddListener("EXP_GAINED", this);
        captain = Profile.getInstance().activeSession.captain;
        Refresh();
    }

    public void Receive(ObserverEngine.ObserverMessage message) {
        if (message.key == "EXP_GAINED") {
            // The first data element is read as a bool, and the display refreshes only when it is
            // true.
            if((bool)message.data[0])
                Refresh();
        } else if (message.key == "SKILL_LEARNED") {
            Refresh();
        }
    }

    public void Refresh() {
        if(Profile.getInstance().activeSession.captain.GetSparePoints() > 0) {
            transform.localScale = Vector3.one;
            displayText.text = Profile.getInstance().activeSession.captain.GetSparePoints().ToString();
        } else {
            transform.localScale = Vector3.zero;
        }
    }
}
