/*
 * Animates a flag that swings between raised and lowered loops by enabling animation groups from
 * the callbacks that finish each clip. Every finished rest loop adds 15 points to the chance of
 * starting a transition: 15% after one, 30% after two, certain from the seventh. Finishing a
 * transition resets the counter.
 */
using UnityEngine;

public class FlagHandler : MonoBehaviour 
{
    public BasicAnimation[] normalAnimations;
    public BasicAnimation[] goingDownAnimation;
    public BasicAnimation[] downAnimations;
    public BasicAnimation[] goingUpAnimations;

    private int attemptAmount = 0;

    public void LowerDone()
    {
        attemptAmount = 0;
        EnableAnimationGroup(downAnimations, true);
    }

    private void EnableAnimationGroup(BasicAnimation[] animGroup, bool isEnabled)
    {
        for (int index = 0; index < animGroup.Length; index++) 
        {
            animGroup[index].enabled = isEnabled;
        }
    }

    public void LowDone()
    {
        attemptAmount++;

        // Random.Range(0, 100) gives 0–99, so an attemptAmount of 2 moves on when the roll is
        // below 30.
        if (Random.Range(0, 100) < attemptAmount * 15)
        {
            EnableAnimationGroup(goingUpAnimations, true);
        } 
        else 
        {
            EnableAnimationGroup(downAnimations, true);
        }
    }

    public void UppingDone()
    {
        attemptAmount = 0;
        EnableAnimationGroup(normalAnimations, true);
    }

    public void UpDone()
    {
        attemptAmount++;

        if (Random.Range(0, 100) < attemptAmount * 15)
        {
            EnableAnimationGroup(goingDownAnimation, true);
        } 
        else 
        {
            EnableAnimationGroup(normalAnimations, true);
        }
    }
}
