/*
 * Fills the four text labels of a quest entry from a name, a description, a reward and a ticket
 * reward, showing both counts as plain integers.
 */
using UnityEngine;
using TMPro;

public class QuestDataDisplay : MonoBehaviour
{
    public TextMeshProUGUI questName;
    public TextMeshProUGUI description;
    public TextMeshProUGUI reward;
    public TextMeshProUGUI ticketReward;

    public void Init(string _name, string _desc, int _reward, int _tickets)
    {
        questName.text = _name;
        description.text = _desc;
        reward.text = _reward.ToString();
        ticketReward.text = _tickets.ToString();
    }
}
