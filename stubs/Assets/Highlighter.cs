// Stand-in for the HighlightingSystem asset's Highlighter, written for this project. The real one is
// a renderer effect; this one only keeps the state the scripts set, readable by a test.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        public bool flashing, constant, seeThrough = true;
        public Color flashingStartColor, flashingEndColor, constantColor;
        public float flashingFrequency;

        public void FlashingOn(Color color1, Color color2, float freq) { flashingStartColor = color1; flashingEndColor = color2; flashingFrequency = freq; flashing = true; }
        public void FlashingOff() { flashing = false; }
        public void ConstantOn(Color color) { constantColor = color; constant = true; }
        public void Off() { flashing = false; constant = false; }
        public void SeeThroughOff() { seeThrough = false; }
        /// <summary>What would be drawn: enabled and flashing or constant.</summary>
        public bool highlighted { get { return isActiveAndEnabled && (flashing || constant); } }
    }
}
