// Stand-in for the Unity VR Samples' SelectionRadial (VRStandardAssets.Utils), written for this
// project: the ring shown over clickable targets; it only keeps whether it is shown.
using UnityEngine;

namespace VRStandardAssets.Utils
{
    public class SelectionRadial : MonoBehaviour
    {
        public bool IsSelectionRadialActive { get; private set; }
        public void Show() { IsSelectionRadialActive = true; }
        public void Hide() { IsSelectionRadialActive = false; }
    }
}
