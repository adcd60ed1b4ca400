// Stand-in for XR Core Utils' XROrigin: the rig root component that locomotion moves.
using UnityEngine;

namespace Unity.XR.CoreUtils
{
    public class XROrigin : MonoBehaviour
    {
        public Camera Camera;
    }
}
