/*
 * Presents a proposed quest and lets the player accept or decline it once per showing. Either
 * choice locks the menu, slides the selection indicator and widens the matching mask, then the
 * window closes. Accepting also adds the quest to the session and plays a sound. After the window
 * has closed, it starts the quest animation, broadcasts QUEST_ACCEPTED and plays an effect from
 * the quest's origin island to the quest button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class QuestOfferWindow : MonoBehaviour
{
	public QuestDataDisplay questDisplay;
	public GamepadMultiRowMenu questMenu;
	public QuestGenerator.Quest proposedQuest;
	public RectTransform acceptMask;
	public RectTransform declineMask;
	/// <summary>
	/// Set by whichever of TakeQuest or CancelQuest runs first and reset by Show, so further clicks
	/// during the 0.33 s animation are ignored.
	/// </summary>
	bool actionTaken = false;

	static readonly Vector2 HiddenPos = new Vector2(0, -1024);

	public void Show(QuestGenerator.Quest _proposedQuest)
	{
		gameObject.SetActive(true);
		actionTaken = false;

		proposedQuest = _proposedQuest;
		// Both masks start at zero width, so the 45-unit grow animation starts from empty each
		// time the window is shown.
		acceptMask.sizeDelta = new Vector2(0, acceptMask.sizeDelta.y);
		declineMask.sizeDelta = new Vector2(0, acceptMask.sizeDelta.y);

		questDisplay.Init(proposedQuest.GetName(), proposedQuest.GetDescription(), proposedQuest.goldReward, proposedQuest.ticketReward);
		MenuManager.OpenWithOverlay(gameObject, questMenu.gameObject, questMenu, HiddenPos);
	}

	public void TakeQuest()
	{
		if(!actionTaken)
		{
			questMenu.SelectedByMouse(0, 0);
			// Locks the menu so the selection cannot move while the animation and close run.
			questMenu.interactable = false;

			actionTaken = true;
			questMenu.selectionIndicator.DOAnchorPosX(questMenu.selectionIndicator.anchoredPosition.x + 45.0f, 0.33f);
			acceptMask.DOSizeDelta(new Vector2(45.0f, acceptMask.sizeDelta.y), 0.33f).SetEase(Ease.OutSine).OnComplete(delegate()
			{
				Profile.getInstance().activeSession.AddQuest(proposedQuest);
				MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.questDone, 1.0f, 1.0f, 1.0f);
				MenuManager.CloseWithOverlay(gameObject, questMenu.gameObject, questMenu, HiddenPos,
				delegate()
				{
					// Runs only after the close animation finishes, so the quest animation and the
					// effect play once the window has left the view.
					QuestAnimator.AnimateQuestStart(proposedQuest);
					ObserverEngine.ObserverMessage message = new ObserverEngine.ObserverMessage("QUEST_ACCEPTED");
					SingletonTemplate<ObserverEngine>.instance.SendGameMessage("", message);

					var originIsland = LocalMapScene.instance.islandRenderer.islandList[proposedQuest.originIslandTile];
					// The effect ends 32 units left of and 32 units above the quest button's
					// position.
					EffectDirector.activeDirector.TakeQuestEffect(Camera.main.WorldToScreenPoint(originIsland.transform.position), ResourceGatheringSceneControls.instance.bottomActionMenu.questButton.transform.position + new Vector3(-32, 32));
				});
			});
		}
	}

	public void CancelQuest()
	{
		if(!actionTaken)
		{
			questMenu.SelectedByMouse(1, 0);
			questMenu.interactable = false;
			
			actionTaken = true;
			questMenu.selectionIndicator.DOAnchorPosX(questMenu.selectionIndicator.anchoredPosition.x + 45.0f, 0.33f);
			declineMask.DOSizeDelta(new Vector2(45.0f, declineMask.sizeDelta.y), 0.33f).SetEase(Ease.OutSine).OnComplete(delegate()
			{
				MenuManager.CloseWithOverlay(gameObject, questMenu.gameObject, questMenu, HiddenPos);
			});

		}
	}

}
