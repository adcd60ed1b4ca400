/*
 * Uses two UI buttons as an on/off switch for a continuous move provider. Each button enables or
 * disables the provider, plays a click sound, shows the opposite button and raises
 * OnLocomotionToggled. UpdateSpeed sets the move speed and raises OnSpeedChanged.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit;

public class ContinuoslocomotionConfigurator : MonoBehaviour
{
    public Button turnOffButton;
    public Button turnOnButton;
    public event System.Action<bool> OnLocomotionToggled;
    public event System.Action<float> OnSpeedChanged;
    public ContinuousMoveProviderBase locomotion;

    void Start()
    {
        turnOnButton.onClick.AddListener(() => {enableLocomotion(); });
        turnOffButton.onClick.AddListener(() => { disableLocomotion(); });

        // Hides the off button at startup, so only the turn-on button is visible; from then on,
        // exactly one of the two buttons is shown.
        turnOffButton.gameObject.SetActive(false);

    }

    public void UpdateSpeed(float speed)
    {
        locomotion.moveSpeed = speed;
        // The speed is applied before the event fires, so listeners read the value that is already
        // in effect.
        OnSpeedChanged?.Invoke(speed);
    }

 

    private void enableLocomotion()
    {
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.Click, gameObject);
        locomotion.enabled = true;
        turnOnButton.gameObject.SetActive(false);
        turnOffButton.gameObject.SetActive(true);

        OnLocomotionToggled?.Invoke(true);
    }

    private void disableLocomotion()
    {
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.Click, gameObject);
        locomotion.enabled = false;
        turnOnButton.gameObject.SetActive(true);
        turnOffButton.gameObject.SetActive(false);
        OnLocomotionToggled?.Invoke(false);
    }



}
