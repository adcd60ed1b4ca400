/*
 * Creates two FMOD event instances for the car in Awake: a movement sound driven by an "RPM"
 * parameter and a stop sound. It keeps both at this object's position every frame. Other scripts
 * drive it through SetRPM, PlayStopSound and GetCurrentRPM, and CarDrivingRoutine reads RPM back
 * to decide when to start the stop sound.
 */
using UnityEngine;
using FMOD.Studio;

public class CarAudioController : MonoBehaviour
{
    private EventInstance carMovementInstance;
    private EventInstance carStopInstance;
    private FirstPersonOcclusion occlusion;

    private void Awake()
    {
        // Creating the instances in Awake means they exist before any Start runs, including this
        // class's own Start, which starts the movement sound.
        carMovementInstance = AudioManager.Instance.CreateInstance(FMODEvents.Instance.CarModulatedDriving);
        carStopInstance = AudioManager.Instance.CreateInstance(FMODEvents.Instance.BoltCarStopSound);

        // 1450 is the same cruising RPM that CarDrivingRoutine sets when the car drives straight,
        // so the sound begins at the straight-driving value.
        carMovementInstance.setParameterByName("RPM", 1450f);
        carMovementInstance.setParameterByName("Load", 0f);

        carMovementInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject));
        carStopInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject));

        occlusion = GetComponent<FirstPersonOcclusion>();
        // The occlusion component is optional; if it is absent, both instances are used without
        // being registered with it.
        if (occlusion != null)
        {
            occlusion.InitialiseWithInstance(carMovementInstance);
            occlusion.AddInstance(carStopInstance);
        }
    }

    private void Start()
    {
        // Start the movement sound when the car starts
        carMovementInstance.start();

        // Resets the shared passenger parameter to 0, the value PassangerSeat restores on exit
        // after setting it to 2 on entry.
        AudioManager.Instance.SetGlobalParameter("CarPassengerLogic", 0f);
    }

    private void Update()
    {
        // Continuously update the 3D position of the car sounds
        carMovementInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject));
        // The stop instance is moved even while silent, so when it starts it already plays from
        // the car's current position.
        carStopInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject));
    }

    public void SetRPM(float value)
    {
        carMovementInstance.setParameterByName("RPM", value);
    }

    public void PlayStopSound()
    {
        carStopInstance.start();
    }

    public float GetCurrentRPM()
    {
        float value;
        // CarDrivingRoutine compares this value with 550, so the stop sound can only fire after
        // RPM has been lowered, e.g. to 475 when a player stops the car.
        carMovementInstance.getParameterByName("RPM", out value);
        return value;
    }
}
