using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

namespace _PROJECT.NewHandPresence
{
    /// <summary>
    /// Sits on a child of the rig's camera offset and gives the tutorial scripts the rig's
    /// locomotion providers.
    /// </summary>
    public class TutorialController : MonoBehaviour
    {
        public ActionBasedContinuousMoveProvider moveProvider;
        public ActionBasedSnapTurnProvider turnProvider;
        public TeleportationProvider teleportProvider;
    }
}
