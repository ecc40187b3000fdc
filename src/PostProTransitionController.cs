/*
 * Cross-fades the weights of two post-process volumes over a set duration each time Play is
 * called, and each completed fade reverses the direction of the next. Awake puts the first volume
 * near full weight and the second near zero. FixedUpdate derives progress from fixed time elapsed
 * since Play, sets both weights from it, then snaps to the end weights and records which volume
 * now dominates. Play does nothing while a fade is running.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PostProTransitionController : MonoBehaviour
{
    [SerializeField] private GameObject effect1Container;
    [SerializeField] private GameObject effect2Container;
    [SerializeField]
    private float transitionDurationInSec;

    private PostProcessVolume effect1;
    private PostProcessVolume effect2;
    private bool isTransitioning;
    private float startTime;
    /// <summary>
    /// 1 means effect1 dominates and the next fade moves weight to effect2; each finished fade
    /// flips this between 1 and 2.
    /// </summary>
    private int effectActive = 1;

    /// <summary>
    /// Weights stay within these bounds instead of reaching exactly 0 or 1.
    /// </summary>
    private const float maxActive = 0.995f;
    private const float minActive = 0.005f;

    private void Awake()
    {
        effect1 = effect1Container.GetComponent<PostProcessVolume>();
        effect2 = effect2Container.GetComponent<PostProcessVolume>();

        effect1.weight = maxActive;
        effect2.weight = minActive;
    }

    private void FixedUpdate()
    {
        if (isTransitioning)
        {
            if (effectActive == 1)
            {
                // Example: with a 2 second duration, 0.5 seconds after Play gives 0.25, so effect1
                // gets 0.75 and effect2 gets 0.25.
                var progression = (Time.fixedTime - startTime) / transitionDurationInSec;
                if (progression < 1)
                {
                    effect1.weight = 1 - GetSafeProgression(progression);
                    effect2.weight = GetSafeProgression(progression);
                }
                else
                {
                    isTransitioning = false;
                    effectActive = 2;
                    effect1.weight = minActive;
                    effect2.weight = maxActive;
                }
            }
            else
            {
                var progression = (Time.fixedTime - startTime) / transitionDurationInSec;
                if (progression < 1)
                {
                    effect1.weight = GetSafeProgression(progression);
                    effect2.weight = 1 - GetSafeProgression(progression);
                }
                else
                {
                    isTransitioning = false;
                    effectActive = 1;
                    effect1.weight = maxActive;
                    effect2.weight = minActive;
                }
            }
        }
    }

    public void Play()
    {
        if (!isTransitioning)
        {
            isTransitioning = true;
            startTime = Time.fixedTime;
        }
    }

    /// <summary>
    /// Clamps progress into the weight bounds, so 0.001 becomes 0.005 and 0.999 becomes 0.995.
    /// </summary>
    private float GetSafeProgression(float progression)
    {
        if (progression <= minActive)
        {
            return minActive;
        }
        else if (progression >= maxActive)
        {
            return maxActive;
        }
        else 
        {
            return progression;
        }
    }
}
