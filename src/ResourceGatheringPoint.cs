/*
 * Runs a crew gathering job at one spot. A start method sets the target container and the number
 * of trips. Update then sends a man down the path at most every three seconds, while fewer than
 * the assigned crew are out. Men arriving at the chop waypoint pause and pick up a crate, and
 * ReturnCrew unloads it into the target container. When no one is out and no trips remain,
 * ReturnCrew grants captain experience, clears the mode and calls the done callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class ResourceGatheringPoint : MonoBehaviour {
    private const float INTERVAL_BETWEEN_CREW_ASSIGNMENTS = 3; //in seconds
    public string resource_type;

    public Waypoint chopWaypoint;
    public GameObject resourcePrefab;

    public delegate void OnDoneCallback();
    public AudioClip[] gatheringSounds;

    [HideInInspector]
    public bool gatheringEnabled = false;
    private float timeSinceLastCrewSent = 0;
    /// <summary>
    /// Upper bound on men out at once; crewInUse counts those currently walking and drops in
    /// ReturnCrew.
    /// </summary>
    private int assignedCrew = 0;
    private int crewInUse = 0;
    CrewRenderer crewRenderer;
    List<Waypoint> crewPath;
    ResourceContainer preDefinedGatherContainer;
    private GatherMode resourceGatheringMode = GatherMode.None;
    ResourceContainer targetContainer;
    int gatherAmount = 0;
    int amountPerPieceMin;
    int amountPerPieceMax;
    OnDoneCallback onDoneCb;
    enum GatherMode {
        None,
        NaturalResources,
        FirstIslandSweep
    }
    void Start() {
        chopWaypoint.reachWaypointCallback = GathererVisiting;
    }
    /// <summary>
    /// True only while a mode is set and trips remain; ReturnCrew also uses it to detect the end of
    /// the job.
    /// </summary>
    bool canGather() {
        if (resourceGatheringMode == GatherMode.None)
            return false;
        return gatherAmount > 0;
    }

    void Update() {
        if (canGather()) {
            // The start methods preset the counter to the interval, so the first man leaves after
            // one more frame's increment. Later men leave once more than three seconds have built
            // up and fewer than assignedCrew are out, and gatherAmount drops by one trip per man
            // sent.
            if (timeSinceLastCrewSent > INTERVAL_BETWEEN_CREW_ASSIGNMENTS && crewInUse < assignedCrew) {
                timeSinceLastCrewSent = 0;
                crewInUse++;
                var man = crewRenderer.CreateHuman(crewPath, crewPath[0].transform.position, null, ReturnCrew);
                gatherAmount--;
            }
            else {
                timeSinceLastCrewSent += Time.deltaTime;
            }
        }
    }
    /// <summary>
    /// Handles a crew member handed back through the callback given in Update. A carried crate is
    /// shown as a floating +amount icon, added to the target container up to the resource's stack
    /// size, and pooled, and the man is pooled as well.
    /// </summary>
    public void ReturnCrew(GameObject crewMan) {
        crewInUse--;

        Human human = crewMan.GetComponent<Human>();
        if(human != null) {
            var carriedItem = human.TakeItem();
            if (carriedItem != null) {
                var flyingIcon = IxnenexPoolManager.Create(EffectDirector.activeDirector.flyingTextPrefab, Camera.main.WorldToScreenPoint(crewMan.transform.position), Quaternion.identity);
                flyingIcon.GetComponent<FlyUpText>().Init("+" + carriedItem.itemData.amount.ToString(), 
                    ResourceLoader.activeLoader.GetResource(carriedItem.itemData.key).icon, false, null);
                flyingIcon.transform.SetParent(EffectDirector.activeDirector.uiEffectHolder.transform);
                flyingIcon.transform.localScale = Vector3.one * 2;
                targetContainer.Add(carriedItem.itemData.key, carriedItem.itemData.amount, ResourceLoader.GetMaxStackSize(carriedItem.itemData.key));
                MusicHolder.instance.PlayItemPlacedSound();

                IxnenexPoolManager.Return(carriedItem.crateObject);
            }
        }
        
        IxnenexPoolManager.Return(crewMan);
        // Ends the job only when the last man is back and no trips remain, so the done callback
        // runs after the final delivery has been added.
        if (crewInUse == 0 && !canGather()) {
            Profile.getInstance().activeSession.captain.captainExp.GainExp(50);
            resourceGatheringMode = GatherMode.None;
            onDoneCb();
        }
    }

    /// <summary>
    /// Starts a NaturalResources job of gatherAmount trips; each worker gets a random amount of
    /// resource_type between min and max inclusive.
    /// </summary>
    public void StartGathering(ResourceContainer _targetContainer, int _assignedCrew, CrewRenderer _crewRenderer, List<Waypoint> _crewPath, int _gatherAmount, 
        int _amountPerPieceMin,  int _amountPerPieceMax,  OnDoneCallback _onDoneCb)
    {
        timeSinceLastCrewSent = INTERVAL_BETWEEN_CREW_ASSIGNMENTS;
        amountPerPieceMax = _amountPerPieceMax;
        amountPerPieceMin = _amountPerPieceMin;
        onDoneCb = _onDoneCb;
        targetContainer = _targetContainer;
        crewInUse = 0;
        gatheringEnabled = true;
        assignedCrew = _assignedCrew;
        crewRenderer = _crewRenderer;
        crewPath = _crewPath;
        gatherAmount = _gatherAmount;
        resourceGatheringMode = GatherMode.NaturalResources;
    }
    /// <summary>
    /// Starts a FirstIslandSweep job whose trip count is the source container's ItemAmount(); each
    /// worker removes one unit of a random item from that source.
    /// </summary>
    public void StartGathering(ResourceContainer _targetContainer, ResourceContainer _sourceContainer, int _assignedCrew, CrewRenderer _crewRenderer, List<Waypoint> _crewPath,
        OnDoneCallback _onDoneCb)
    {
        timeSinceLastCrewSent = INTERVAL_BETWEEN_CREW_ASSIGNMENTS;
        onDoneCb = _onDoneCb;
        targetContainer = _targetContainer;
        crewInUse = 0;
        gatheringEnabled = true;
        assignedCrew = _assignedCrew;
        crewRenderer = _crewRenderer;
        crewPath = _crewPath;
        gatherAmount = _sourceContainer.ItemAmount();
        preDefinedGatherContainer = _sourceContainer;
        resourceGatheringMode = GatherMode.FirstIslandSweep;
    }
    void PlayRandomGatheringSound() {
        if (gatheringSounds.Length > 0)
            MusicHandler.currentHandler.PlayAudio(gatheringSounds[UnityEngine.Random.Range(0, gatheringSounds.Length)],
                                                    1, 1, 0.5f, true, false, false, false, 0.1f);
    }
    const float WAIT_INTERVAL = 2.5f;
    const float WAIT_INTERVAL_QUARTER = 0.625f;

    /// <summary>
    /// Runs for anything that reaches the chop waypoint; only an empty-handed Human acts. It shows
    /// a thinking effect, plays three gathering sounds a quarter interval apart, and holds the
    /// worker 2.5 seconds before the item is created and handed over.
    /// </summary>
    public void GathererVisiting(GameObject potentialGatherer) {
        if (gatheringEnabled) {
            var worker = potentialGatherer.GetComponent<Human>();

            if (worker != null && worker.carriedItem == null) {
                var t = IxnenexPoolManager.Create(EffectDirector.activeDirector.thinkingPrefab, worker.transform.position + new Vector3(0, 10), Quaternion.identity);

                if (gatheringSounds.Length > 0) {
                    DOTween.Sequence().AppendCallback(PlayRandomGatheringSound).AppendInterval(WAIT_INTERVAL_QUARTER).AppendCallback(PlayRandomGatheringSound).
                        AppendInterval(WAIT_INTERVAL_QUARTER).AppendCallback(PlayRandomGatheringSound);
                }

                worker.GetComponent<WaypointFollower>().HoldUp(WAIT_INTERVAL, (human) => {
                    if (resourceGatheringMode == GatherMode.FirstIslandSweep) {
                        int randomIndex = preDefinedGatherContainer.GetRandomItemIndex();
                        // -1 means nothing could be picked; the worker then walks on empty-handed
                        // and ReturnCrew adds nothing.
                        if (randomIndex != -1) {
                            var taken = preDefinedGatherContainer.RemoveAt(randomIndex, 1);
                            var carried = new Human.CarriedItem();
                            carried.crateObject = IxnenexPoolManager.Create(resourcePrefab, worker.transform.position + new Vector3(0, 3.5f), Quaternion.identity);
                            carried.itemData = taken;
                            human.GetComponent<Human>().Take(carried);
                        }
                    }
                    else {
                        // The integer Random.Range excludes its max, hence the +1: min 2 and max 4
                        // yield 2, 3 or 4.
                        var taken = new ResourceContainer.StoredItem(resource_type, UnityEngine.Random.Range(amountPerPieceMin, amountPerPieceMax+1));
                        var carried = new Human.CarriedItem();
                        carried.crateObject = IxnenexPoolManager.Create(resourcePrefab, worker.transform.position + new Vector3(0, 3.5f), Quaternion.identity);
                        carried.itemData = taken;
                        human.GetComponent<Human>().Take(carried);
                    }
                });
            }
        }
    }

}
