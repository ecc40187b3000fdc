/*
 * Each time its animator state is entered, jumps the animator to a name picked at random from
 * States, blending with CrossFade unless useCrossFade is false.
 */
using UnityEngine;

public class AnimatorStateRandomizer : StateMachineBehaviour
{

    public bool useCrossFade = true;
    public string[] States;
    public string StateName;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        RandomState(animator, useCrossFade);
    }
    void RandomState(Animator animator, bool crossFade)
    {
        int randomState = Random.Range(0, States.Length);

        if (crossFade)
            animator.CrossFade(States[randomState], 3f);
        else
            animator.Play(States[randomState]);
    }
}
