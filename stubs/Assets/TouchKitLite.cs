// Stand-in for Prime31's TouchKitLite (asset-store touch library), written for this project: what
// TLKSwipeDetector reads. The live touches are the host's touches (Host.touches) at the time of reading.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    [Flags]
    public enum SwipeDirection { Left = 1, Right = 2, Up = 4, Down = 8, Horizontal = Left | Right, Vertical = Up | Down, All = Horizontal | Vertical }

    public class TKTouch
    {
        public TouchPhase phase;
        public Vector2 position, deltaPosition;
    }

    public class TouchKitLite
    {
        static TouchKitLite s_instance;
        static TouchKitLite() { Host.AddReset(() => s_instance = null); }
        public static TouchKitLite instance { get { return s_instance ?? (s_instance = new TouchKitLite()); } }

        readonly List<TKTouch> m_touches = new List<TKTouch>();
        public float screenPixelsPerCm = (Screen.dpi > 0 ? Screen.dpi : 96f) / 2.54f;

        public List<TKTouch> liveTouches
        {
            get
            {
                while (m_touches.Count < Host.touches.Count) m_touches.Add(new TKTouch());
                if (m_touches.Count > Host.touches.Count) m_touches.RemoveRange(Host.touches.Count, m_touches.Count - Host.touches.Count);
                for (int i = 0; i < Host.touches.Count; i++)
                {
                    Touch t = Host.touches[i];
                    m_touches[i].phase = t.phase; m_touches[i].position = t.position; m_touches[i].deltaPosition = t.deltaPosition;
                }
                return m_touches;
            }
        }
    }
}
