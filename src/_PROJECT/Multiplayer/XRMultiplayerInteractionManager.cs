using UnityEngine.XR.Interaction.Toolkit;

namespace _PROJECT.Multiplayer
{
    /// <summary>
    /// The scene's interaction manager, found by name by the networked bow scripts.
    /// </summary>
    public class XRMultiplayerInteractionManager : XRInteractionManager
    {
    }
}
