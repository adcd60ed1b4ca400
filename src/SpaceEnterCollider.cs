/*
 * Trigger zone for the player rig. Entering sets the GravityHandler's isInSpace flag, orients the
 * instruction text, plays the portal sound and sets the space music parameter to 0. Leaving plays
 * the portal sound again, sets the parameter back to 1 and clears isInSpace after a one-second
 * coroutine. The music instance is created in Awake and started only on the first entry.
 */
using UnityEngine;

public class SpaceEnterCollider : MonoBehaviour
{
    [SerializeField] public GameObject InstructionText;

    private FMOD.Studio.EventInstance PortalEntrance;

    private FMOD.Studio.EventInstance SpaceMusic;

    private bool musicStarted = false;

    void Awake()
    {
        PortalEntrance = AudioManager.Instance.CreateInstance(FMODEvents.Instance.PortalEnter);
        SpaceMusic = AudioManager.Instance.CreateInstance(FMODEvents.Instance.Kosmos);
        // The parameter is set to 1 before the music has ever started.
        SpaceMusic.setParameterByName("KosmosMusicVolume", 1f);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only colliders carrying XROrigin count, and GravityHandler is looked up on that same
        // collider object.
        Unity.XR.CoreUtils.XROrigin player = other.GetComponent<Unity.XR.CoreUtils.XROrigin>();
        if (player == null)
            return;

        // Flip if tilted 180° on Z-axis
        if (Mathf.Approximately(player.transform.rotation.eulerAngles.z, 0f))
        {
            // Only a Z roll of about zero counts as upright; any other roll, not just 180, flips
            // the text.
            InstructionText.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        }
        else
        {
            InstructionText.transform.rotation = Quaternion.Euler(0f, 0f, -180f);
        }

        GravityHandler playerGravity = other.GetComponent<GravityHandler>();
        if (playerGravity != null)
        {
            playerGravity.isInSpace = true;
        }

        Debug.Log($"{other} entered space.");
        PortalEntrance.start();
        // musicStarted keeps later entries from restarting the music, so they only change its
        // parameter.
        if (!musicStarted)
        {
            SpaceMusic.start();
            musicStarted = true;
        }
        SpaceMusic.setParameterByName("KosmosMusicVolume", 0f);
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<Unity.XR.CoreUtils.XROrigin>() == null)
            return;

        GravityHandler playerGravity = other.GetComponent<GravityHandler>();
        if (playerGravity != null)
        {
            // Wait 1 second after exiting the space
            StartCoroutine(DelayExit(playerGravity));
        }

        Debug.Log($"{other} left space.");
        PortalEntrance.start();
        SpaceMusic.setParameterByName("KosmosMusicVolume", 1f);

    }

    private System.Collections.IEnumerator DelayExit(GravityHandler playerGravity)
    {
        // If the player re-enters within this second, the pending coroutine still sets isInSpace
        // to false once it finishes.
        yield return new WaitForSeconds(1f);

        playerGravity.isInSpace = false;

        Debug.Log("Default gravity restored after 1 second.");
    }
}
