/*
 * Mission review window that shows the score, a running timer and one coloured tile per activity,
 * grouped under operation and task containers that Init builds. After layout settles, the
 * background is widened to the content width plus 180. The window is then scaled to fit the screen
 * width, never above 1, and the first fit reveals the content with a horizontal grow animation.
 * ActuUI recolours the cached tiles and updates the score after progress changes; the tiles call
 * ShowToolTip and HideToolTip on hover.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMissionReview : UIWindow {

    public Transform ReviewContent;
    public Transform ReviewBackgroundContent;
    public GameObject UITachePrefab;
    public GameObject UIOperationPrefab;
    public GameObject UIActivityPrefab;
    public Text TimerText;
    public Text ScoreMax;
    public Text ScorePlayer;
    public Text tooltip;

    RectTransform UIPanelTransform;

    /// <summary>
    /// Tiles created by Init, kept so ActuUI can recolour them without rebuilding.
    /// </summary>
    List<UIActivity> m_uiActivity = new List<UIActivity>();

    /// <summary>
    /// Screen width at the last rescale. A change of more than 10 pixels either way triggers a new
    /// fit.
    /// </summary>
    int screenWidthRef;
    /// <summary>
    /// Uniform scale currently applied through iTween; it starts at 1.
    /// </summary>
    float m_scaleValue = 1f;
    void Awake() {
        UIPanelTransform = GetComponent<RectTransform>();
        GUIManager.Instance.AddWindow(this);
        HideToolTip();
        ReviewBackgroundContent.gameObject.SetActive(false);
        ReviewContent.gameObject.SetActive(false);
    }

    void Start() {
        screenWidthRef = Screen.width;
    }

    void Update() {
        ActuTimerUI(MissionScript.Instance.GetMissionTimer());

        // While the background is narrower than the content plus 180, a resize coroutine is
        // started every frame until one of them has run at the end of a frame.
        if (ReviewBackgroundContent.GetComponent<RectTransform>().sizeDelta.x < ReviewContent.GetComponent<RectTransform>().sizeDelta.x + 180) {
            StartCoroutine(WaitBeforeBackgroung());

        }

        if (screenWidthRef < Screen.width - 10 || screenWidthRef > Screen.width + 10) {
            RescaleReview();
            screenWidthRef = Screen.width;
        }
    }

    public void Init() {
        ScoreMax.text = MissionScript.Instance.m_scoreMax.ToString();
        ScorePlayer.text = MissionScript.Instance.m_scorePlayer.ToString();
        // Nothing here clears earlier tiles or m_uiActivity, so each call adds a full new set.
        foreach (var tache in MissionScript.Instance.MissionTaches) {
            var UItache = GameObject.Instantiate(UITachePrefab);
            UItache.transform.SetParent(ReviewContent);
            foreach (var operation in tache.m_TacheOperation) {
                var UIoperation = GameObject.Instantiate(UIOperationPrefab);
                UIoperation.transform.SetParent(UItache.transform);
                foreach (var activity in operation.m_OperationActivities) {
                    var UIactivity = GameObject.Instantiate(UIActivityPrefab);
                    UIactivity.transform.SetParent(UIoperation.transform);
                    UIActivity activityUI = UIactivity.GetComponent<UIActivity>();
                    m_uiActivity.Add(activityUI);
                    activityUI.Init(activity);
                }
            }
            StartCoroutine(WaitBeforeBackgroung());
        }
    }

    IEnumerator WaitBeforeBackgroung() {
        // Waiting for the end of the frame lets the layout give ReviewContent its final width
        // before it is read.
        yield return new WaitForEndOfFrame();
        ReviewBackgroundContent.GetComponent<RectTransform>().sizeDelta = new Vector2(ReviewContent.GetComponent<RectTransform>().sizeDelta.x + 180, ReviewBackgroundContent.GetComponent<RectTransform>().sizeDelta.y);
        RescaleReview();
    }

    void RescaleReview() {

        // Scaled right edge of the background. For example, a width of 1000 at x 100 with scale 1
        // on an 800-pixel screen gives 1100, which exceeds 800, so the new scale is 800 / (1100 +
        // 50 / 1), about 0.70.
        float tempValue = (ReviewBackgroundContent.GetComponent<RectTransform>().sizeDelta.x + ReviewBackgroundContent.GetComponent<RectTransform>().position.x) * m_scaleValue;
        if (tempValue > Screen.width) {
            m_scaleValue = Screen.width / (ReviewBackgroundContent.GetComponent<RectTransform>().sizeDelta.x + ReviewBackgroundContent.GetComponent<RectTransform>().position.x + 50 / m_scaleValue);
            iTween.ScaleTo(this.gameObject, new Vector3(m_scaleValue, m_scaleValue, 1), 0.5f);
        } else if (tempValue < Screen.width - 10) {
            m_scaleValue = Screen.width / (ReviewBackgroundContent.GetComponent<RectTransform>().sizeDelta.x + ReviewBackgroundContent.GetComponent<RectTransform>().position.x + 50 / m_scaleValue);
            if (m_scaleValue <= 1) {
                iTween.ScaleTo(this.gameObject, new Vector3(m_scaleValue, m_scaleValue, 1), 0.5f);
            } else {
                m_scaleValue = 1;
                iTween.ScaleTo(this.gameObject, new Vector3(m_scaleValue, m_scaleValue, 1), 0.5f);
            }
        }

        // Starts the reveal while the content is still hidden. Once it has run, the content stays
        // active and later fits only rescale.
        if (!ReviewContent.gameObject.activeSelf) {
            StartCoroutine(AfficheReview());
        }
    }

    IEnumerator AfficheReview() {
        yield return new WaitForSeconds(0.5f);
        // The content starts at zero width and grows to full size over one second, together with
        // the background.
        ReviewContent.gameObject.transform.localScale = new Vector3(0, 1, 1);
        ReviewContent.gameObject.transform.localScale = new Vector3(0, 1, 1);
        ReviewContent.gameObject.SetActive(true);
        ReviewBackgroundContent.gameObject.SetActive(true);
        iTween.ScaleTo(ReviewBackgroundContent.gameObject, Vector3.one, 1);
        iTween.ScaleTo(ReviewContent.gameObject, Vector3.one, 1);
    }

    public void ActuUI() {
        foreach (var act in m_uiActivity) {
            act.ActuActivityUi();
        }
        ScorePlayer.text = MissionScript.Instance.m_scorePlayer.ToString();

    }

    public void ActuScore() {
        ScorePlayer.text = MissionScript.Instance.m_scorePlayer.ToString();
    }

    /// <summary>
    /// _val is seconds. For example, 125.7 gives "02 : 05".
    /// </summary>
    void ActuTimerUI(float _val) {
        string Minutes = Mathf.Floor(_val / 60).ToString("00");
        string Seconds = Mathf.Floor(_val % 60).ToString("00");
        TimerText.text = Minutes + " : " + Seconds;
    }

    public override void Hide() {
        if (!(windowState == WindowState.Close)) {
            UIPanelTransform.gameObject.SetActive(false);
            base.Hide();
        }

    }
    public override void Show() {
        if (!(windowState == WindowState.Open)) {

            UIPanelTransform.gameObject.SetActive(true);
            base.Show();
        }
    }

    public void ShowToolTip(string tool_tip) {
        // The tooltip's parent object is what gets shown or hidden, not the text itself.
        tooltip.transform.parent.gameObject.SetActive(true);
        tooltip.text = tool_tip;
    }

    public void HideToolTip() {
        tooltip.transform.parent.gameObject.SetActive(false);
    }

    public void test(){
        
    }
}
