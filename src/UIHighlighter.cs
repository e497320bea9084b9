/*
 * While switched on, it pulses the Image on the first child between two colours. Stop turns it off
 * and resets the image to white.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHighlighter : MonoBehaviour {
    

    Image m_img;

    private bool m_isOn = false;
    public Color m_Color1 = Color.white;
    public Color m_Color2 = Color.green;

    private float _lerpTime = 1f;

    void Awake()
    {
        m_img = transform.GetChild(0).GetComponent<Image>();
    }


    // Update is called once per frame
    void Update()
    {
        if (m_isOn)
        {
            // PingPong over a length of 1 runs 0 to 1 and back every 2 seconds, moving the colour
            // from m_Color2 at 0 to m_Color1 at 1.
            m_img.color = Color.Lerp(m_Color2, m_Color1, Mathf.PingPong(Time.time, _lerpTime));
        }
    }

    public void Init()
    {
        if (!m_isOn)
        {
            m_isOn = true;
            
            
        }

    }

    public void Stop()
    {
        
        m_isOn = false;

        m_img.color = Color.white;
    }
}
