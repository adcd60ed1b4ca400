/*
 * Builds the start menu. It makes a canvas with a VR toggle, four buttons, a server-list container
 * and a status text, plus an IP button prefab and a UI camera. It then adds NetworkMenuUI to the
 * menu root and hands it all of these, together with the shared Discovery. BuildManagers must run
 * before this builder, because it fills Discovery.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public partial class World
    {
        public NetworkMenuUI StartMenu;
        public Toggle VRToggle;
        public Button StartPlayingButton;
        public Button ReloadButton;
        public Button JoinMultiplayerButton;
        public Button QuitButton;
        public Transform ServerList;
        public TMP_Text StatusText;
        public Camera UICamera;

        void BuildStartMenu()
        {
            var menu = Obj("Start Menu");
            var canvas = UI("Canvas", menu.transform);
            canvas.AddComponent<Canvas>();
            VRToggle = UI("VR Toggle", canvas.transform).AddComponent<Toggle>();
            StartPlayingButton = Button("Start Playing", canvas.transform, "Start playing");
            ReloadButton = Button("Reload", canvas.transform, "Reload");
            JoinMultiplayerButton = Button("Join Multiplayer", canvas.transform, "Join multiplayer");
            QuitButton = Button("Quit", canvas.transform, "Quit");
            ServerList = UI("Server List", canvas.transform).transform;
            StatusText = Text("Status", canvas.transform);

            var ipButton = Engine.Prefab("IP Button");
            Button(null, null, "0.0.0.0", ipButton);

            var uiCamera = Obj("UI Camera", menu.transform);
            UICamera = uiCamera.AddComponent<Camera>();

            // NetworkMenuUI is added only after every control exists, so each reference given to
            // it below is already set.
            StartMenu = menu.AddComponent<NetworkMenuUI>();
            StartMenu.VRToggle = VRToggle;
            StartMenu.startPlayingButton = StartPlayingButton;
            StartMenu.reloadButton = ReloadButton;
            StartMenu.joinMultiplayerButton = JoinMultiplayerButton;
            StartMenu.quitButton = QuitButton;
            StartMenu.serverListContainer = ServerList;
            StartMenu.IPButton = ipButton;
            StartMenu.statusText = StatusText;
            StartMenu.networkDiscovery = Discovery;
            StartMenu.uiCamera = UICamera;
            // The listener is added to the UI camera's object and handed over as the placeholder.
            StartMenu.placeholderAudioListener = uiCamera.AddComponent<AudioListener>();
        }
    }
}
