using FMODUnity;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit;
using _PROJECT.NewHandPresence;
using Unity.XR.CoreUtils;

/// <summary>
/// Wrist-style menu canvas with map, options and credits tabs. openMenuAction toggles it, and while
/// the map tab is active the player icon follows this object's position and the camera's yaw.
/// </summary>
public class Menu : MonoBehaviour
{
    // Menu screen transform and canvas fields
    public GameObject MenuRotator;
    public GameObject MapTab;
    public GameObject OptionsTab;
    public GameObject CreditsTab;
    public GameObject Floor1Panel;
    public GameObject Floor2Panel;
    public FloorButtonVisualizer Floor1Button;
    public FloorButtonVisualizer Floor2Button;
    public Camera Camera;
    public Image PlayericonFloor1;
    public Image PlayericonFloor2;
    public GameObject PlayericonFloor1Parent;
    public GameObject PlayericonFloor2Parent;
    public XROrigin Player;
    public InputActionReference openMenuAction;

    /// <summary>
    /// Added to the negated camera yaw so the icon arrow matches the map's orientation. For
    /// example, a camera yaw of 90 gives an icon z rotation of -140.
    /// </summary>
    protected static float cameraToMapIconRotationOffset = -50;

    private Canvas canvas;
    public enum MenuTab
    {
        Map,
        Options,
        Credits
    }

    MenuTab currentTab;

    public Button mapBookmark;
    public Button optionsBookmark;
    public Button creditsBookmark;
    public static bool IsMapOpen { get; private set; }

    /// <summary>
    /// Rotates world x/z into the map's axes before scaling. VR_P1 and VR_P2 are measured in this
    /// rotated frame, so changing the angle means re-measuring them.
    /// </summary>
    private float worldToMapAngle = 130f; // Degrees

    // World bounds
    private Vector2 VR_P1 = new Vector2(-77.4f, 10.1f);
    /// <summary>
    /// VR_P1 maps onto IMG_P1 and VR_P2 onto IMG_P2, so each pair must name the same two map
    /// corners.
    /// </summary>
    private Vector2 VR_P2 = new Vector2(95.7f, -82.8f); //rotated point

    /// <summary>
    /// Image corners in the icon's anchoredPosition units.
    /// </summary>
    private Vector2 IMG_P1 = new Vector2(-387.2f, 193.1f);
    private Vector2 IMG_P2 = new Vector2(389.7f, -221.4f);
    private Vector2 rotatedPlayerPos;

    /// <summary>
    /// Height bands for this object's y: floor 2 is above 2.5 and below 9, floor 1 is above -5 up
    /// to and including 2.5, and anything else counts as no floor.
    /// </summary>
    float floor2UpperLimit = 9;
    float floorsMidpointLimit = 2.5f;
    float floor1LowerLimit = -5;

    /// <summary>
    /// These let the first call, made during setup, pass silently. Every later call plays the
    /// click.
    /// </summary>
    bool hasFloorButtonSoundInitialized = false;
    bool hasMapButtonSoundInitialized = false;

    /// <summary>
    /// While false, ToggleMenu ignores all input, including the automatic open in Update.
    /// </summary>
    private bool activated = true;

    private void Awake()
    {
        openMenuAction.action.Enable();
        openMenuAction.action.performed += ToggleMenu;

        InputSystem.onDeviceChange += OnDeviceChange;

        // Initialising references
        canvas = GetComponent<Canvas>();
        // Starts hidden and also sets IsMapOpen to false.
        setCanvasVisibility(false);

        mapBookmark.onClick.AddListener(activateMapPanel);
        optionsBookmark.onClick.AddListener(activateOptionsPanel);
        creditsBookmark.onClick.AddListener(activateCreditsPanel);

        //maps starts as ecspected when opened for the first time, wether or not user clicks instantly
        activateMapPanel();
    }

    //// Turns off the menu, for situations where the menu can recieve input but shouldnt display, example: username select
    public void DeactivateMenu()
    {
        // The action stays subscribed, but ToggleMenu returns early until ReactivateMenu runs.
        setCanvasVisibility(false);
        activated = false;
    }

    //// Partner disable function
    public void ReactivateMenu()
    {
        // Only re-allows input. The canvas stays hidden until the next toggle.
        activated = true;
    }

    /// <summary>
    /// The first call comes from Awake and is silent. IsMapOpen copies the current canvas state, so
    /// choosing this tab while hidden leaves it false.
    /// </summary>
    private void activateMapPanel()
    {
        if (hasMapButtonSoundInitialized)
        {
            AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.Click, gameObject);
        }
        else
        {
            hasMapButtonSoundInitialized = true;
        }
        SetActiveTab(MenuTab.Map);
        IsMapOpen = canvas.enabled;
    }
    private void activateOptionsPanel()
    {
        SetActiveTab(MenuTab.Options);
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.Click, gameObject);
    }

    private void activateCreditsPanel()
    {
        SetActiveTab(MenuTab.Credits);
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.Click, gameObject);
    }

    /// <summary>
    /// Exactly one tab object and one bookmark highlight are on after each call.
    /// </summary>
    private void SetActiveTab(MenuTab tab)
    {
        currentTab = tab;
        MapTab.SetActive(tab == MenuTab.Map);
        OptionsTab.SetActive(tab == MenuTab.Options);
        CreditsTab.SetActive(tab == MenuTab.Credits);

        //Updates which map button is active
        mapBookmark.GetComponent<HoverSlideButton>().SetOnState(tab == MenuTab.Map);
        optionsBookmark.GetComponent<HoverSlideButton>().SetOnState(tab == MenuTab.Options);
        creditsBookmark.GetComponent<HoverSlideButton>().SetOnState(tab == MenuTab.Credits);
    }

    // Ensures the visibility of the screen transform and canvas is always the same
    public void setCanvasVisibility(bool enabled)
    {
        // Keeps canvas.enabled and the static IsMapOpen in step, which other code reads without a
        // Menu reference.
        canvas.enabled = enabled;
        IsMapOpen = enabled;
    }

    // Main function to be used in menu behaviour.
    private void ToggleMenu(InputAction.CallbackContext context)
    {
        if(!activated)
            return;

        // Repositions before flipping visibility so the menu opens in front of the current view.
        // This also runs when closing.
        updateMenuTransform();
        setCanvasVisibility(!canvas.enabled);
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.MapOpen, gameObject);
    }

    // Function that orders the menu to appear infront of the user
    public Transform updateMenuTransform()
    {
        // Only yaw is copied, so the menu stays upright when the head tilts or rolls.
        float cameraYrotation = Camera.transform.localEulerAngles.y;
        MenuRotator.transform.localEulerAngles = new Vector3(0, cameraYrotation, 0);
        MenuRotator.transform.position = Camera.transform.position;
        // Returns this component's transform, not MenuRotator's.
        return transform;
    }

    private void Start()
    {
        Floor1Button.GetComponent<Button>().onClick.AddListener(DisplayFloor1);
        Floor2Button.GetComponent<Button>().onClick.AddListener(DisplayFloor2);
        // Floor 2 is shown first. Its click is skipped once through
        // hasFloorButtonSoundInitialized.
        DisplayFloor2();
    }

    private void DisplayFloor1()
    {
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.Click, gameObject);
        Floor1Panel.gameObject.SetActive(true);
        Floor2Panel.gameObject.SetActive(false);
        Button btn = Floor1Button.GetComponent<Button>();
        btn.interactable = false;
        btn.interactable = true;
    }

    private void DisplayFloor2()
    {
        if (hasFloorButtonSoundInitialized)
        {
            AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.Click, gameObject);
        }
        else
        {
            hasFloorButtonSoundInitialized = true;
        }

        Floor1Panel.gameObject.SetActive(false);
        Floor2Panel.gameObject.SetActive(true);
        Button btn = Floor2Button.GetComponent<Button>();
        btn.interactable = false;
        btn.interactable = true;
    }

    // Determines currently which floor the local player is on
    private int DeterminePlayerCurrentFloor()
    {
        // Determined by height of this object
        float cameraHeight = gameObject.transform.position.y;
        // Boundary values: exactly 2.5 counts as floor 1, while exactly 9 or -5 return -1.
        if(cameraHeight > floorsMidpointLimit && cameraHeight < floor2UpperLimit)
        {
            return 2;
        }
        else if(cameraHeight > floor1LowerLimit && cameraHeight <= floorsMidpointLimit)
        {
            return 1;
        }
        return -1;
    }

    // Logic for turning off and on the controller map button based on if the player is using controllers.
    private void OnDeviceChange(InputDevice device, InputDeviceChange change)
    {
        // Reacts to any device, not only controllers. Other change types are ignored.
        switch (change)
        {
            case InputDeviceChange.Disconnected:
                // Toggle AB button usage off
                openMenuAction.action.Disable();
                openMenuAction.action.performed -= ToggleMenu;
                break;
            case InputDeviceChange.Reconnected:
                // Toggle AB button usage on
                openMenuAction.action.Enable();
                openMenuAction.action.performed -= ToggleMenu;
                openMenuAction.action.performed += ToggleMenu;
                break;
        }
    }

    private void Update()
    {
        // Ensures that when user is below map, map opens in order for them to still see the map
        if (transform.position.y < -50 && !canvas.enabled)
        {
            // ToggleMenu never reads the context, so an empty one is enough. While below y -50,
            // closing the menu makes it reopen on the next frame.
            ToggleMenu(new InputAction.CallbackContext());
        }

        // Temporary solution to curious bug that makes player icon unavailable immidiately sometimes
        if (MapTab.activeSelf )
        {
            // The icon is placed under whichever floor parent is active now. A floor switch made
            // below takes effect on the icon next frame.
            UpdatePlayerIconPosition();
            UpdatePlayerIconRotation();
            UpdateActveFloor();
        }
    }

    // Updates the rotation of the player icon
    private void UpdatePlayerIconRotation()
    {

        // Uses world yaw, while the menu itself follows the camera's local yaw.
        float rotation = -Camera.transform.eulerAngles.y + cameraToMapIconRotationOffset;
        if (PlayericonFloor1Parent.activeSelf)
        {
            PlayericonFloor1.transform.rotation = Quaternion.Euler(
            transform.eulerAngles.x,
            transform.eulerAngles.y,
            rotation
            );
        }

        if(PlayericonFloor2Parent.activeSelf)
        {
            PlayericonFloor2.transform.rotation = Quaternion.Euler(
            transform.eulerAngles.x,
            transform.eulerAngles.y,
            rotation
            );
        }
    }

    // Updates which floor the player is on
    private void UpdateActveFloor()
    {
        switch (DeterminePlayerCurrentFloor())
        {
            //player is on floor 1
            case 1:
                //activate floor button
                if (!Floor1Button.ActiveState)
                {
                    Floor1Button.Activate();
                    Floor2Button.Deactivate();
                }

                //display correct floor icon
                if (!PlayericonFloor1Parent.activeSelf)
                {
                    PlayericonFloor1Parent.SetActive(true);
                    PlayericonFloor2Parent.SetActive(false);
                }
                break;

            //player is on floor 2
            case 2:
                //activate floor button
                if (!Floor2Button.ActiveState)
                {
                    Floor1Button.Deactivate();
                    Floor2Button.Activate();
                }

                //display correct floor icon
                if (!PlayericonFloor2Parent.activeSelf)
                {
                    Debug.Log("PlayericonFloor2Parent is inactive");
                    PlayericonFloor1Parent.SetActive(false);
                    PlayericonFloor2Parent.SetActive(true);

                    Debug.Log(PlayericonFloor2Parent.activeSelf);
                }
                break;

            //player (presumably) is inside the newtork tower, and thus is not on any floor
            default:
                // Outside both height bands, both floor buttons are deactivated and both icons
                // hidden.
                if (PlayericonFloor1Parent.activeSelf || PlayericonFloor2Parent.activeSelf)
                {
                    Floor1Button.Deactivate();
                    Floor2Button.Deactivate();
                }
                if (PlayericonFloor1.enabled || PlayericonFloor2.enabled)
                {
                    PlayericonFloor1Parent.SetActive(false);
                    PlayericonFloor2Parent.SetActive(false);
                }
                break;
        }
    }

    // Logic for determining and displaying the player in relation to the map.
    // Map terminology is confusing, doesn't dawn on me until in the function what is actually supposed to happen.
    private void UpdatePlayerIconPosition()
    {
        // 130 degrees is about 2.269 radians.
        float radians = worldToMapAngle * Mathf.Deg2Rad;

        // Creates a rotated position based on world bounds
        Vector2 rotatedPlayerPos = new Vector2(
            Mathf.Cos(radians) * transform.position.x - Mathf.Sin(radians) * transform.position.z,
            Mathf.Sin(radians) * transform.position.x + Mathf.Cos(radians) * transform.position.z
        );

        // Rotates around the horizontal & Vertical axis
        rotatedPlayerPos = rotatedPlayerPos * new Vector2(1,1);

        // (Cache in case needed for usage elsewhere)
        this.rotatedPlayerPos = rotatedPlayerPos;

        //Calculation for determining where map object should be in 2D space from 3D world (Both rotated and non-rotated are their correct dimentions)
        Vector2 worldDimentions = VR_P2 - VR_P1;
        // worldDimentions = (173.1, -92.9) and mapDimentions = (776.9, -414.5), a scale of about
        // 4.49 on x and 4.46 on y. The rotated midpoint (9.15, -36.35) lands at (1.25, -14.15) on
        // the map.
        Vector2 mapDimentions = IMG_P2 - IMG_P1;

        // Scaling to make image match
        Vector2 scaledMapPosition = ((rotatedPlayerPos - VR_P1)  / worldDimentions) * mapDimentions + IMG_P1;

        // Determining which floor is active, then actively changing player icon position
        if (PlayericonFloor1Parent.activeSelf)
        {
            // Both icons get the same position. Only the active floor's icon is written.
            PlayericonFloor1.GetComponent<RectTransform>().anchoredPosition = scaledMapPosition;
        }

        if (PlayericonFloor2Parent.activeSelf)
        {
            PlayericonFloor2.GetComponent<RectTransform>().anchoredPosition = scaledMapPosition;
        }
    }

    /// <summary>
    /// Mirrors every subscription made in Awake and Start so a destroyed menu receives no
    /// callbacks.
    /// </summary>
    private void OnDestroy()
    {
        openMenuAction.action.Disable();
        openMenuAction.action.performed -= ToggleMenu;
        InputSystem.onDeviceChange -= OnDeviceChange;
        Floor1Button.GetComponent<Button>().onClick.RemoveListener(DisplayFloor1);
        Floor2Button.GetComponent<Button>().onClick.RemoveListener(DisplayFloor2);
    }

}
