// Stand-in for the iTween asset-store tweening library, written for this project: only ScaleTo
// (UIMissionReview). A small component on the target lerps its localScale frame by frame in scaled
// time, then removes itself; a new ScaleTo on the same object replaces the running tween.
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 m_from, m_to;
    float m_time, m_elapsed;
    bool m_begun, m_done;

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        if (target == null) return;
        iTween t = target.GetComponents<iTween>().FirstOrDefault(c => !c.m_done) ?? target.AddComponent<iTween>();
        t.m_to = scale; t.m_time = time; t.m_elapsed = 0f; t.m_begun = false;
        if (time <= 0f) t.Finish();
    }

    void Update()
    {
        if (m_done) return;
        // The start value is taken on the first step, so a tween on an inactive object starts when it shows.
        if (!m_begun) { m_from = transform.localScale; m_begun = true; }
        m_elapsed += Time.deltaTime;
        if (m_elapsed >= m_time) Finish();
        else transform.localScale = Vector3.Lerp(m_from, m_to, m_elapsed / m_time);
    }

    void Finish() { transform.localScale = m_to; m_done = true; Destroy(this); }
}
