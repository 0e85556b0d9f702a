/*
 * Plays map animations for multi-layer quest events by spawning a pooled customer that walks a
 * waypoint path between an island and the docking ship. A quest start animates only a passenger
 * taken from the origin island. For a stage, the step type picks the walk: a passenger from the
 * target island boards, visits the target on a round trip with a pause halfway, or is returned to
 * the target island. Other quest classes and step types animate nothing.
 */
using UnityEngine;
using DG.Tweening;

public class QuestAnimator : MonoBehaviour {



    public static void AnimateQuestStart(QuestGenerator.Quest quest)
    {
        if (quest is QuestGenerator.MultiLayerQuest)
        {
            Debug.Log("Animating quest start");
            QuestGenerator.MultiLayerQuest multiQ = (QuestGenerator.MultiLayerQuest)quest;
            switch (multiQ.questStartAnimationType)
            {
                case QuestGenerator.MultiLayerQuest.INTERMEDIATE_STEP.STEP_TYPE.TAKE_PASSENGER:
                    StartVisit(LocalMapScene.instance.islandRenderer.islandList[multiQ.originIslandTile], LocalMapScene.instance.dockingShip.gameObject, false, false);
                    break;
            } 
        }
    }

    public static void AnimateQuestStage(QuestGenerator.Quest quest)
    {
        if (quest is QuestGenerator.MultiLayerQuest)
        {
            QuestGenerator.MultiLayerQuest multiQ = (QuestGenerator.MultiLayerQuest)quest;
            switch (multiQ.GetCurrentStep().stepType)
            {
                case QuestGenerator.MultiLayerQuest.INTERMEDIATE_STEP.STEP_TYPE.TAKE_PASSENGER:
                    StartVisit(LocalMapScene.instance.islandRenderer.islandList[multiQ.GetTargetTileId()], LocalMapScene.instance.dockingShip.gameObject, false, false);
                    break;
                case QuestGenerator.MultiLayerQuest.INTERMEDIATE_STEP.STEP_TYPE.PASSENGER_VISITS:
                    StartVisit(LocalMapScene.instance.dockingShip.gameObject, LocalMapScene.instance.islandRenderer.islandList[multiQ.GetTargetTileId()], true, true);
                    break;
                case QuestGenerator.MultiLayerQuest.INTERMEDIATE_STEP.STEP_TYPE.RETURN_PASSENGER:
                    StartVisit(LocalMapScene.instance.dockingShip.gameObject, LocalMapScene.instance.islandRenderer.islandList[multiQ.GetTargetTileId()], false, false);
                    break;
            }
        }
    }

    public static void StartVisit(GameObject from, GameObject to, bool circular, bool stopAndContemplate)
    {
        // The empty string is passed as the last path argument.
        var path = LocalMapScene.instance.islandRenderer.waypointConnector.GetPathTo(from, to, circular, string.Empty);
        if (stopAndContemplate)
        {
            // The middle waypoint gets the pause; a 7-point path uses index 3. The follower is
            // held with HoldUp(3) and shows a thinking bubble, then 1.5 seconds later a second
            // bubble with a sound. The path must not be empty.
            path[path.Count / 2].reachWaypointCallback = (GameObject obj) => 
            {
                obj.GetComponent<WaypointFollower>().HoldUp(3);
                IxnenexPoolManager.Create(EffectDirector.activeDirector.thinkingPrefab, obj.transform.position + new Vector3(0, 10), Quaternion.identity);
                DG.Tweening.DOTween.Sequence().AppendInterval(1.5f).AppendCallback(() => 
                {
                    MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.touristHmm, 0.8f, 1.2f, 1f, true, false, false, false, 0.1f);
                    IxnenexPoolManager.Create(EffectDirector.activeDirector.thinkingPrefab, obj.transform.position + new Vector3(0, 10), Quaternion.identity);
                });
            };
        }
        // The customer appears at the first waypoint and goes back to the pool when its walk ends.
        LocalMapScene.instance.crewRenderer.CreateCustomer(path, path[0].transform.position, (GameObject obj) => 
        { 
            IxnenexPoolManager.Return(obj); 
        });
    }

}
