/*
 * Moves a ship sprite sideways to a dock and pans the main camera with it. Init must run before
 * Start: it computes the target x from both sprites' widths and an optional
 * BuildingCoordinateAdjuster, and picks a mode. An already-docked ship is snapped into place and
 * the callback runs at once. Otherwise inflight is set, and Start builds a DOTween sequence.
 * Update ramps fan speed and particle emission down while inflight is set. The callback runs when
 * the camera's final move ends.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Goes through all the scripts relevant for the docking of the boat and camera. Ensures any
/// initialiation logic happens at the right time.
/// </summary>
public class Docking : MonoBehaviour
{
    public delegate void DockingCallback();
    public GameObject targetDockObject;
    public Animator fanAnimator;
    public ParticleSystem ps;
    public GameObject trap;
    /// <summary>
    /// Seconds for the approach; both the tween in Start and the linear ramps in Update use it.
    /// </summary>
    public float flightTime;
    /// <summary>
    /// Seconds since the approach began, summed in Update while inflight is set.
    /// </summary>
    private float lifeTime = 0f;

    private float cameraPosOnDockX;
    private float dockingPositionX;

    /// <summary>
    /// Set only by Init; Start reads it, so a sequence is built only if Init ran earlier with an
    /// undocked ship.
    /// </summary>
    private bool inflight;

    private DockingCallback callOnDock;

    bool detachTrap;

    public Sequence dockingSequence = null;

    // Use this for initialization
    void Start()
    {
        if (inflight)
        {
            // Ship and camera x move together over flightTime. Then particles, fan and trap are
            // set to their docked state. After a 0.5 s pause, the camera slides to
            // cameraPosOnDockX over 1 s, and the callback fires on completion.
            dockingSequence = DOTween.Sequence().Append(transform.DOMove(new Vector3(dockingPositionX, transform.position.y), flightTime).SetEase(Ease.OutSine))
                    .Join(Camera.main.transform.DOMoveX(dockingPositionX, flightTime)).AppendCallback(() => {
                        inflight = false;
                        ps.emissionRate = 0f;
                        if (detachTrap)
                            trap.gameObject.SetActive(true);

                        if (fanAnimator != null)
                            fanAnimator.speed = 0f;
                    }).AppendInterval(0.5f)
                .Append(Camera.main.transform.DOMove(new Vector3(cameraPosOnDockX, Camera.main.transform.position.y, Camera.main.transform.position.z), 1))
                .OnComplete(() => {
                    if (callOnDock != null)
                        callOnDock.Invoke();
                });
        }
    }

    void Update()
    {
        if (inflight)
        {
            lifeTime += Time.deltaTime;

            
            if (fanAnimator != null)
                fanAnimator.speed = 1 - (lifeTime / flightTime);
            
            // Emission falls linearly from 18; with flightTime 3 and lifeTime 1 it is 18 × (1 −
            // 1/3) = 12.
            ps.emissionRate = 18 * (1 - (lifeTime / flightTime));
            // Emission is forced to zero in the last second of flight: with flightTime 3, lifeTime
            // 2.1 gives −0.9 > −1.
            if (lifeTime - flightTime > -1)
                ps.emissionRate = 0f;
        }
    }

    public void Init(ShipData dockedShipData, GameObject dockableObject, float cameraPosOnDock, DockingCallback _callOnDock, bool _detachTrap)
    {
        targetDockObject = dockableObject;
        dockingPositionX = dockableObject.transform.position.x;
        detachTrap = _detachTrap;
        SpriteRenderer sp = GetComponent<SpriteRenderer>();
        //Offset fit the centerpiece
        dockingPositionX -= dockableObject.GetComponent<SpriteRenderer>().sprite.rect.width / 2;
        dockingPositionX -= sp.sprite.rect.width / 2 * 3/4f;

        BuildingCoordinateAdjuster adjuster = dockableObject.GetComponent<BuildingCoordinateAdjuster>();
        if (adjuster != null)
        {
            dockingPositionX += adjuster.adjustedDrawCoordinates.x;
            // The y shift is added to the current position, so each Init call raises the ship by
            // dockingYAdjuster again.
            transform.position = transform.position + new Vector3(0f, adjuster.dockingYAdjuster);
        }
        
        cameraPosOnDockX = cameraPosOnDock;
        callOnDock = _callOnDock;

        // Already docked: apply the final state directly and invoke the callback synchronously,
        // with no tween.
        if (dockedShipData.docked)
        {
            inflight = false;
            ps.emissionRate = 0f;
            if (fanAnimator != null)
                fanAnimator.speed = 0f;
            if (detachTrap)
                trap.gameObject.SetActive(true);


            transform.position = new Vector3(dockingPositionX, transform.position.y);
            // The camera is raised 40 units in both branches, relative to its current y.
            Camera.main.transform.position = new Vector3(cameraPosOnDockX, Camera.main.transform.position.y+40, Camera.main.transform.position.z);
            

            if (callOnDock != null)
                callOnDock.Invoke();
        }
        else
        {
            inflight = true;
            // The camera starts over the ship so the joined DOMoveX in Start pans it from the
            // ship's x to the dock.
            Camera.main.transform.position = new Vector3(transform.position.x, Camera.main.transform.position.y+40, Camera.main.transform.position.z);
        }
    }
}
