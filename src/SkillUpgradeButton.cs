/*
 * A button for one captain skill, looked up by skill_id in the active session when the button
 * wakes. A press levels the skill when the captain has spare points, Init has allowed levelling
 * and the skill itself can level up. After levelling it plays a sound, broadcasts SKILL_LEARNED
 * and redraws the level text. Each failed check except the last shows its own toast. Selecting the
 * button shows the skill's name and description as a hint.
 */
using UnityEngine;
using TMPro;

public class SkillUpgradeButton : MonoBehaviour
{
	public string skill_id;
	public UnlockableSkill actualSkill;

	public TextMeshProUGUI levelIndicator;

	/// <summary>
	/// Defaults to false, so until Init passes true a press shows the seek_knowledge_of_giants
	/// toast.
	/// </summary>
	bool canLevelUp;

	public void Awake()
	{
		actualSkill = Profile.getInstance().activeSession.captain.gameSkills.getSkill(skill_id);
		Refresh();
	}

	public void Init(bool _canLevelUp)
	{
		canLevelUp = _canLevelUp;
		Debug.Log("Can level up?" + canLevelUp);
	}

	public void OnPress()
	{
		if(actualSkill != null)
		{
			Profile p = Profile.getInstance();
			if(p.activeSession.captain.HasSparePoints())
			{
				Debug.Log("Can level up on press?" + canLevelUp);
				if(canLevelUp)
				{
					if(actualSkill.CanLevelUp())
					{
						MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.successSound, 1.0f, 1.0f, 1.0f);
						ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("you_feel_stronger"), false, false);
						actualSkill.LevelUp();
						ObserverEngine.ObserverMessage message = new ObserverEngine.ObserverMessage("SKILL_LEARNED");
						SingletonTemplate<ObserverEngine>.instance.SendGameMessage("EXP_GAINED", message);
						Refresh();
					}
				}
				else
				{
					ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("seek_knowledge_of_giants"), false, false);
				}
			}
			else
			{
				ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("get_more_experience"), false, false);
			}
		}
	}

	public void Refresh()
	{
		if(actualSkill != null)
		{
			// Shows the level over its maximum, e.g. "2/5". With no matching skill it shows N/A,
			// and OnPress does nothing.
			levelIndicator.text = actualSkill.level + "/" + actualSkill.max_level;
		}
		else
		{
			levelIndicator.text = "N/A";
		}
	}

	public void OnSelect()
	{
		if(actualSkill != null)
		{
			// Expects the button to have a parent, a grandparent and a great-grandparent, and the
			// last two are cast to RectTransform.
			EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.errorHintPrefab, transform.parent.transform.parent as RectTransform, transform.parent.position,
				actualSkill.GetTranslatedName(),actualSkill.GetTranslatedDescription(canLevelUp), 
				true, new Vector2(0.0f, 0.5f), transform.parent.transform.parent.transform.parent.transform as RectTransform, new Vector2(0.5f, 0.0f), false);
		}
	}
}
