using UnityEngine;

/// <summary>
/// Any collider entering the trigger starts the animation. There is no filter on what enters.
/// </summary>
public class PlayAnimationOnTrigger : MonoBehaviour
{
    [SerializeField] public Animator animator;
    [SerializeField] public string animationName = "YourAnimation";

    private void OnTriggerEnter(Collider other)
    {
        if (animator == null)
        {
            Debug.LogWarning("Animator not assigned!", this);
            return;
        }

        // Checks only layer 0.
        var stateInfo = animator.GetCurrentAnimatorStateInfo(0);

        // Check if the same animation is already playing
        if (stateInfo.IsName(animationName))
        {
            // If it's already playing, exit
            if (stateInfo.normalizedTime < 1f) // Still playing
            {
                Debug.Log("Animation is already playing.");
                return;
            }
        }

        // Play animation from start
        animator.Play(animationName, 0, 0f);
        Debug.Log("Playing animation: " + animationName);
    }
}
