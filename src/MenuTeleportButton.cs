/*
 * Makes a menu button that teleports the XR origin to the TeleportLocation whose Name equals
 * TargetName. Start finds that target and hooks the click to TeleportPlayer. Clicking queues a
 * teleport request that matches the target's up and forward, clears the hover state, mutes the
 * LogicalMute FMOD bus for two seconds and starts the teleport sound. Select and deselect swap
 * between the hover and normal sprites.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit;
using Unity.XR.CoreUtils;
using System.Collections.Generic;
using System.Collections;
using static UnityEngine.Rendering.VirtualTexturing.Debugging;
using FMODUnity;
using FMOD.Studio;

public class MenuTeleportButton : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public Sprite NormalSprite;
    public Sprite HoverSprite;
    public string TargetName;
    public XRBaseControllerInteractor LeftXRInteractor;
    public XRBaseControllerInteractor RightXRInteractor;
    public XROrigin Player;
    public TeleportationProvider teleportationProvider;
    private Button button;
    private TeleportLocation target;
    private FMOD.Studio.EventInstance TeleportingSound;
    private FMOD.Studio.Bus SpecialBus;

    public static bool MapIsOpen;

    private void Awake()
    {

        // The sound instance and bus are fetched in Awake, so AudioManager and FMODEvents must
        // already exist.
        TeleportingSound = AudioManager.Instance.CreateInstance(FMODEvents.Instance.Teleport);
        SpecialBus = FMODUnity.RuntimeManager.GetBus("bus:/LogicalMute");
    }

    void Start()
    {
        button = GetComponent<Button>();

        menu = FindObjectOfType<Menu>();

        button.onClick.AddListener(TeleportPlayer);

        // Takes the first TeleportLocation returned with an exactly equal Name; the comparison is
        // case-sensitive.
        foreach (TeleportLocation t in FindObjectsOfType<TeleportLocation>())
        {
            if (t.Name.Equals(TargetName))
            {
                target = t;
                break;
            }
        }

        if (target == null)
        {
            // When no match is found, target stays null and every later click stops at the null
            // check in TeleportPlayer.
            Debug.LogError("Teleport target of " + TargetName + " not found.");
        }
    }

    public void SetStateSelected()
    {
        // Ensure Hover state is visually active
        if (button != null && HoverSprite != null)
        {
            // The sprite is read from the Image on the button's target graphic.
            button.targetGraphic.GetComponent<Image>().sprite = HoverSprite;
        }
    }



    public void SetStateDefault()
    {
        // Clear selection so the button goes back to Normal state
        button.interactable = false;
        button.interactable = true;

        // Optionally enforce the default sprite
        if (NormalSprite != null)
            button.targetGraphic.GetComponent<Image>().sprite = NormalSprite;
    }


    private Menu menu;

    public void OnSelect(BaseEventData eventData)
    {
        if (HoverSprite != null)
            button.targetGraphic.GetComponent<Image>().sprite = HoverSprite;
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.Hover, gameObject);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (NormalSprite != null)
            button.targetGraphic.GetComponent<Image>().sprite = NormalSprite;
    }

    private void TeleportPlayer()
    {
        // The flag is set before the checks below, so it stays set even when the teleport is
        // aborted.
        TutorialAudioListener.SuppressNextTeleportSound = true;


        // All three references are needed; if any is missing, nothing is queued and no sound or
        // mute happens.
        if (target == null || Player == null || teleportationProvider == null)
        {
            Debug.LogWarning("Teleportation failed: Target, Player, or TeleportationProvider is missing.");
            return;
        }

        // Create a new teleport request
        TeleportRequest request = new TeleportRequest
        {
            destinationPosition = target.transform.position,
            destinationRotation = target.transform.rotation,
            matchOrientation = MatchOrientation.TargetUpAndForward
        };

        // Submit teleport request
        bool success = teleportationProvider.QueueTeleportRequest(request);

        if (!success)
        {
                Debug.LogWarning("Teleport request failed to queue.");
        }

        // Force recalculation of hover state (this unhovers cleanly)
        button.interactable = false;
        button.interactable = true;
        // The mute and the sound run whether or not the request was queued.
        StartCoroutine(MuteBusForSeconds(2f));
        TeleportingSound.start();
    }

    private IEnumerator MuteBusForSeconds(float duration)
    {
        // Mute the bus
        SpecialBus.setVolume(0f);
        Debug.Log("[MenuTeleportButton] Muting LogicalMute bus...");

        // Wait for the duration
        yield return new WaitForSeconds(duration);

        // Unmute
        SpecialBus.setVolume(1f);
        Debug.Log("[MenuTeleportButton] Unmuted LogicalMute bus.");
    }

}
