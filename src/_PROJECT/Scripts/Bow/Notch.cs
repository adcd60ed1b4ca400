using UnityEngine.XR.Interaction.Toolkit;

namespace _PROJECT.Scripts.Bow
{
    /// <summary>
    /// The bow's socket that holds the arrow waiting to be shot.
    /// </summary>
    public class Notch : XRSocketInteractor
    {
    }
}
