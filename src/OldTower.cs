/*
 * Shows the tower's build stage: Awake sets the sprite from the lighthouse goal's progress if that
 * goal exists, then subscribes to the lighthouse channel so each later buildprogress message plays
 * that stage's animation and sound.
 */
using UnityEngine;

public class OldTower : MonoBehaviour, ObserverEngine.ObserverListener
{
    //Adjust the visible state of the old tower
    public Sprite[] upgradeLevels;

    SpriteRenderer sr;

    public BasicAnimation[] upgradeAnimations;

    public void Receive(ObserverEngine.ObserverMessage message)
    {
        if (message.key == "buildprogress")
        {
            Refresh((int)message.data[0], true);
        }
    }
    // Use this for initialization
    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        BuildLighthouseWincondition wincon = Profile.getInstance().activeSession.GetMajorGoal(Wincondition.ConditionType.BUILD_A_LIGHTHOUSE) as BuildLighthouseWincondition;
        if (wincon != null)
        {
            Refresh(wincon.progress, false);
        }
        SingletonTemplate<ObserverEngine>.instance.AddListener("lighthouse", this);
    }

    void Refresh(int lvl, bool playAnimation)
    {
        // Animations are indexed one lower than sprites, so level 2 plays upgradeAnimations[1] and
        // leaves the sprite as it is; without playAnimation or a matching animation, level 2 shows
        // upgradeLevels[2] instead.
        if (playAnimation && upgradeAnimations.Length > lvl - 1 && upgradeAnimations[lvl - 1] != null)
        {
            MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.buildingDoneBuilt, 1f, 1f, 1f, true, false, false, false, 0.1f);
            upgradeAnimations[lvl - 1].enabled = true;
        }
        else
        {
            sr.sprite = upgradeLevels[lvl];
        }
    }
}
