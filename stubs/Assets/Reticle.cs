// Stand-in for the Unity VR Samples' Reticle (VRStandardAssets.Utils), written for this project:
// src only looks the component up, so it is an empty component.
using UnityEngine;

namespace VRStandardAssets.Utils
{
    public class Reticle : MonoBehaviour { }
}
