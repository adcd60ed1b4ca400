using FishNet;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Net;
using System.Collections.Generic;
using System.Collections.Concurrent;

/// <summary>
/// Start menu that stores the VR choice, then either hosts and auto-joins or lists discovered LAN
/// servers as buttons.
/// </summary>
public class NetworkMenuUI : MonoBehaviour
{
    
    [Header("UI References")]
    public Toggle VRToggle;
    public Button startPlayingButton;
    public Button reloadButton;
    public Button joinMultiplayerButton;
    public Transform serverListContainer;
    public GameObject IPButton;
    public TMP_Text statusText;
    public Button quitButton;

    [Header("Networking")]
    public FishNet.Discovery.NetworkDiscovery networkDiscovery;
    public Camera uiCamera;
    public AudioListener placeholderAudioListener;

    private bool _useVR;
    /// <summary>
    /// Discovery results are queued here and run in Update on the main thread, where Unity calls
    /// such as StartCoroutine are allowed.
    /// </summary>
    private ConcurrentQueue<System.Action> mainThreadQueue = new ConcurrentQueue<System.Action>();

    // Track all found servers
    private readonly List<IPEndPoint> foundServers = new List<IPEndPoint>();
    // Track the coroutine for joining
    private Coroutine joinRoutine;

    private void Start()
    {
        if (networkDiscovery == null)
        {
            networkDiscovery = FindObjectOfType<FishNet.Discovery.NetworkDiscovery>();
        }

        // Stored as 1 or 0 under "UseVR". A missing key means VR is off.
        _useVR = PlayerPrefs.GetInt("UseVR", 0) == 1;
        VRToggle.isOn = _useVR;
        VRToggle.onValueChanged.AddListener(isOn =>
        {
            _useVR = isOn;
            PlayerPrefs.SetInt("UseVR", _useVR ? 1 : 0);
            PlayerPrefs.Save();
            Debug.Log("UseVR set to " + _useVR);
        });

        startPlayingButton.onClick.AddListener(OnStartPlaying);
        reloadButton.onClick.AddListener(OnReload);
        joinMultiplayerButton.onClick.AddListener(OnJoinMultiplayer);
        quitButton.onClick.AddListener(OnQuit);

        networkDiscovery.ServerFoundCallback += (endPoint) =>
        {
            Debug.Log("Found a server");
            // Push coroutine start onto main thread
            mainThreadQueue.Enqueue(() => StartCoroutine(ProcessServerFound(endPoint)));
        };
    }

    private void Update()
    {
        // This drains everything queued since the last frame, so several found servers can be
        // handled in one frame.
        while (mainThreadQueue.TryDequeue(out var action))
        {
            action();
        }
    }

    private void OnStartPlaying()
    {
        statusText.text = "Starting host...";
        StartCoroutine(HostAndSearchRoutine());
    }

    private void OnReload()
    {
        OnJoinMultiplayer();
    }

    private void OnJoinMultiplayer()
    {
        statusText.text = "Searching for servers...";
        // Search stops before clearing. Both the buttons and foundServers are emptied so earlier
        // endpoints can be added again despite the duplicate check.
        networkDiscovery.StopSearchingForServers();
        ClearServerList();
        foundServers.Clear();
        networkDiscovery.StartSearchingForServers();
    }

    private void OnQuit()
    {
        Debug.Log("Quitting application");
        Application.Quit();
    }

    private System.Collections.IEnumerator ProcessServerFound(IPEndPoint endPoint)
    {
        Debug.Log("server found");
        // Check for duplicates
        if (foundServers.Contains(endPoint))
            yield break;

        // The earliest endpoint added here is the one TryJoinServerRepeatedly connects to.
        foundServers.Add(endPoint);
        Debug.Log($"Server found {endPoint}");

        // If this server is local, connect immediately
        if (InstanceFinder.IsServer)
        {
            Debug.Log("Server is local");
            networkDiscovery.StopSearchingForServers();

            // Disable the UI camera
            uiCamera.enabled = false;
            Debug.Log("Disabled placeholder audio source");
            placeholderAudioListener.enabled = false;

            InstanceFinder.ClientManager.StartConnection(endPoint.Address.ToString());
            statusText.text = $"Joined server: {endPoint.Address}";
            yield break;
        }
        
        // Otherwise, show a UI button so the user can connect manually (if they want)
        Debug.Log("Server is foregin");
        
        // Each distinct endpoint gets one button, and its click handler captures that endpoint.
        var buttonInstance = Instantiate(IPButton, serverListContainer);
        var tmpText = buttonInstance.GetComponentInChildren<TMP_Text>();
        if (tmpText != null)
            tmpText.text = endPoint.Address.ToString();

        Button btn = buttonInstance.GetComponent<Button>();
        // Runtime listeners on the new copy are cleared so only this endpoint's handler is
        // attached.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            // Stop searching if the user picks a server
            networkDiscovery.StopSearchingForServers();

            // Disable placeholder listener
            if (uiCamera != null){
                uiCamera.enabled = false;
            }

            if (placeholderAudioListener != null)
            {
                Debug.Log("Disabled placeholder audio source");
                placeholderAudioListener.enabled = false;
            }

            InstanceFinder.ClientManager.StartConnection(endPoint.Address.ToString());
            statusText.text = $"Joined server: {endPoint.Address}";
        });
        
    }


    /// <summary>
    /// Host a server, start advertising, start searching, then continuously attempt to join the first server found.
    /// </summary>
    private System.Collections.IEnumerator HostAndSearchRoutine()
    {
        // 1) Start primary server
        InstanceFinder.ServerManager.StartConnection();
        // Each step waits half a second, so join attempts start about 1.5 seconds after the server
        // start call.
        yield return new WaitForSeconds(0.5f);

        // 2) Start advertising + searching
        networkDiscovery.StartAdvertisingServer();
        yield return new WaitForSeconds(0.5f);

        networkDiscovery.StartSearchingForServers();
        yield return new WaitForSeconds(0.5f);

        // 3) Begin attempts to join the first server found
        StartJoinRoutine();
    }

    /// <summary>
    /// Start/Restart the coroutine that tries to connect to the first found server (for up to a certain timeout).
    /// </summary>
    public void StartJoinRoutine()
    {
        // A running attempt is replaced, so only one join loop runs at a time.
        if (joinRoutine != null)
        {
            StopCoroutine(joinRoutine);
        }
        joinRoutine = StartCoroutine(TryJoinServerRepeatedly());
    }

    /// <summary>
    /// Loops for some time, checking foundServers to see if we can connect automatically.
    /// </summary>
    private System.Collections.IEnumerator TryJoinServerRepeatedly()
    {
        // The loop polls once per second for ten checks, and the status counts from 0s to 9s.
        float timeout = 10f;   // 10 seconds
        float timer = 0f;

        while (timer < timeout)
        {
            if (foundServers.Count > 0)
            {
                // The loop always takes the first endpoint in foundServers, not the most recent
                // one.
                var endPoint = foundServers[0];
                
                // Disable placeholder listener
                if (uiCamera != null){
                    uiCamera.enabled = false;
                }

                if (placeholderAudioListener != null){
                    Debug.Log("Disabled placeholder audio source");
                    placeholderAudioListener.enabled = false;
                }
                networkDiscovery.StopSearchingForServers();                                                 
                InstanceFinder.ClientManager.StartConnection(endPoint.Address.ToString());
                statusText.text = $"Joined server: {endPoint.Address}";
                yield break;
            }

            statusText.text = $"Searching for servers... ({Mathf.FloorToInt(timer)}s)";
            yield return new WaitForSeconds(1f);
            timer += 1f;
        }

        // If we get here, we never found a server in the time range
        statusText.text = "No servers found. Acting as host.";
    }

    private void ClearServerList()
    {
        // Destroy is deferred to the end of the frame, so the children collection does not change
        // during this loop.
        foreach (Transform child in serverListContainer)
        {
            Destroy(child.gameObject);
        }
    }
}
