/*
 * Drives the mission's shared popup window. It pages through a list of texts with Previous and
 * Next, and the last page shows either an End button or, when the pass flag is set, a Yes/No pair;
 * it can also list activity statuses under the text. The same window hosts the end report, a
 * confirm dialog, an info dialog and a timed image, each shown by enabling its panel and hiding
 * the others before calling Show. Show and Hide act only on a real state change and toggle the
 * panel GameObject. Closing through End or Pass notifies ActionCYRAVIK.closePopup with the linked
 * object's name, or "UI" when there is none.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class PopUpScript : UIWindow {

    public Text m_PopUpText;
    public List<GameObject> m_avatarUI = new List<GameObject>();
    /// <summary>
    /// Pages of the current popup, set by SetPopUpUIList and indexed by m_actualtextId.
    /// </summary>
    private List<string> m_popUpTextList;
    private List<GameObject> m_ActivitiesUI = new List<GameObject>();
    public GameObject PopUpActivitiesContent;
    public GameObject PopupActivityPrefab;
    public GameObject PreviousButton;
    public GameObject NextButton;
    public GameObject EndButton;
    public GameObject YesButton;
    public GameObject NoButton;
    public GameObject PopUpText;
    public GameObject PopUpAvatar;
    public GameObject PopUpEndReport;
    public GameObject PopUpConfirm;
    public GameObject PopUpInfo;
    public Text confirmtext;
    public Text infoText;
    private int m_actualtextId;
    private Action m_endAction;
    /// <summary>
    /// Its name is sent to closePopup on End or Pass. It stays set until SetObjet replaces it.
    /// </summary>
    private GameObjectAction m_objet;
    private RectTransform panelTransform;
    public GameObject PopUpImage;
    public Image PopUpImage_Image;
    /// <summary>
    /// The confirm and info dialogs share this callback, so opening one replaces any callback still
    /// pending from the other.
    /// </summary>
    Action m_callbackConfirm;

    /// <summary>
    /// When true, the last page shows the Yes and No buttons instead of End. DeleteActivitiesStatus
    /// resets it to false.
    /// </summary>
    bool m_displayPassButton = false;


    /// <summary>
    /// Exposed through GetCloseParam. PassButtonAction sets it to "pass", and ClearCloseParam
    /// empties it again.
    /// </summary>
    string m_closeParameter = string.Empty;

    void Awake() {
        // When an avatar panel is assigned, only the first listed avatar starts visible.
        if (PopUpAvatar != null) {

            foreach (var _avatar in m_avatarUI) {
                _avatar.SetActive(false);
            }
            if (m_avatarUI.Count > 0) {
                m_avatarUI[0].SetActive(true);
            }
        } else {
            Debug.LogWarning("Attention pas de dossier d'avatar renseigné");
        }



        panelTransform = GetComponent<RectTransform>();
        GUIManager.Instance.AddWindow(this);

        this.PopUpEndReport.SetActive(false);
        PopUpImage.SetActive(false);
        YesButton.SetActive(false);
        NoButton.SetActive(false);
        PopUpConfirm.SetActive(false);
        PopUpInfo.SetActive(false);
        Hide();

        // Hide does nothing if the window state is already Close, so the panel is also switched
        // off directly here.
        panelTransform.gameObject.SetActive(false);
    }

    public override void Hide() {
        if (!(windowState == WindowState.Close)) {
            panelTransform.gameObject.SetActive(false);

            base.Hide();
            // The page text is cleared on every real close.
            m_PopUpText.text = string.Empty;
        }

    }
    public override void Show() {
        if (!(windowState == WindowState.Open)) {
            panelTransform.gameObject.SetActive(true);
            base.Show();
        }
    }

    /// <summary>
    /// DeleteActivitiesStatus also resets the pass flag. A flag set before this call is lost. A
    /// flag set after it takes effect once LunchUI runs again or NextButtonAction reaches the last page.
    /// </summary>
    public void SetPopUpUIList(List<string> _popUpTextList, bool _affichAct, List<string> _actToaaffich = null) {
        DeleteActivitiesStatus();

        m_popUpTextList = _popUpTextList;
        LunchUI();
        if (_affichAct) {
            AffichActivitiesStatus(_actToaaffich);
        }
    }

    public void LunchUI() {

        PopUpText.SetActive(true);

        // Reads page 0, so m_popUpTextList must be non-empty. Each call restarts at the first
        // page. A single page shows End straight away, or Yes and No when the pass flag is set.
        m_actualtextId = 0;
        m_PopUpText.text = m_popUpTextList[m_actualtextId];
        if (m_popUpTextList.Count > 1) {
            PreviousButton.SetActive(false);
            NextButton.SetActive(true);
            EndButton.SetActive(false);
        } else {
            PreviousButton.SetActive(false);
            NextButton.SetActive(false);
            if (!m_displayPassButton) {
                EndButton.SetActive(true);
            } else {
                EndButton.SetActive(false);
                YesButton.SetActive(true);
                NoButton.SetActive(true);
            }
        }

        Show();
    }

    public void AffichPassButton() {
        m_displayPassButton = true;
    }

    public void PreviousButtonAction() {
        // Only valid from page 1 onward, because page 0 would index -1; this is why Previous is
        // hidden on page 0.
        m_actualtextId--;
        m_PopUpText.text = m_popUpTextList[m_actualtextId];
        // An inactive Next button means the user is leaving the last page, so Next comes back and
        // End, Yes and No are hidden.
        if (!NextButton.activeSelf) {
            NextButton.SetActive(true);
            EndButton.SetActive(false);
            YesButton.SetActive(false);
            NoButton.SetActive(false);
        }
        if (m_actualtextId == 0) {
            PreviousButton.SetActive(false);
            EndButton.SetActive(false);
        }
    }

    public void NextButtonAction() {
        m_actualtextId++;
        m_PopUpText.text = m_popUpTextList[m_actualtextId];
        if (!PreviousButton.activeSelf) {
            PreviousButton.SetActive(true);
        }
        // With 3 pages, stepping from page 1 gives index 2, which equals Count - 1, so Next is
        // hidden and End (or Yes and No) appears.
        if (m_actualtextId >= m_popUpTextList.Count - 1) {
            NextButton.SetActive(false);
            if (!m_displayPassButton) {
                EndButton.SetActive(true);
            } else {
                EndButton.SetActive(false);
                YesButton.SetActive(true);
                NoButton.SetActive(true);
            }
        }
    }

    public void EndButtonAction() {

        Hide();
        // Advances the mission's current step content if there is one. It then notifies closePopup
        // and refreshes the scores and activity colours in the mission review.
        if (MissionScript.Instance.ActualStepContent != null) {

            MissionScript.Instance.ActualStepContent.NextContent();
        }


        if (ActionCYRAVIK.closePopup != null) {
            if (m_objet != null) {
                ActionCYRAVIK.closePopup.Invoke(m_objet.name);
            } else {
                ActionCYRAVIK.closePopup.Invoke("UI");
            }
        }
        YesButton.SetActive(false);
        NoButton.SetActive(false);
        GUIManager.Instance.GetGUI<UIMissionReview>().ActuUI();
    }

    public void PassButtonAction() {
        MissionScript.Instance.PassControlAsk(0, 3);
        // The close parameter is set before Hide, so GetCloseParam already returns "pass" once the
        // window has closed.
        SetCloseParam("pass");
        Hide();
        if (ActionCYRAVIK.closePopup != null) {
            if (m_objet != null) {
                ActionCYRAVIK.closePopup.Invoke(m_objet.name);
            } else {
                ActionCYRAVIK.closePopup.Invoke("UI");
            }
        }
        YesButton.SetActive(false);
        NoButton.SetActive(false);
        // Unlike End, Pass clears the step content instead of advancing it, so a later
        // EndButtonAction skips NextContent. Pass also does not refresh the mission review.
        MissionScript.Instance.ActualStepContent = null;
    }

    public void AffichOperationProgress(string _textId, List<string> _actIds) {
        List<string> popUpTextList = new List<string>();

        popUpTextList.Add(TextManager.GetText(_textId, "liste des activitées"));

        // Builds a one-page popup from the text id. With no current operation, nothing is shown.
        if (MissionScript.Instance.ActualOperation != null) {
            SetPopUpUIList(popUpTextList, true, _actIds);
        }
    }

    /// <summary>
    /// Shows only the named avatar. An empty name just logs a warning.
    /// </summary>
    public void ActuAvatarUI(string _avatarName) {
        
        if (_avatarName != string.Empty) {
            foreach (var avatar in m_avatarUI)
            {
                avatar.SetActive(avatar.name == _avatarName);
            }   
        }
        else
        {
            Debug.LogWarning("AvatarUI not found");
        }   
    }

    
    public void AffichActivitiesStatus(List<string> _actToAffich = null) {
        List<VEVHActivity> activities = new List<VEVHActivity>();
        // Requires a current operation. Its own activities are listed when it has any; otherwise
        // each name in _actToAffich, which must then be non-null, becomes a placeholder with
        // not-started status.
        if (MissionScript.Instance.ActualOperation.m_OperationActivities.Count > 0) {
            activities = MissionScript.Instance.ActualOperation.m_OperationActivities;
        } else {
            foreach (var act in _actToAffich) {
                var activity = new VEVHActivity();
                activity.m_activityName = act;
                activity.m_status = VEVHActivity.Status.NonCommencee;
                activities.Add(activity);
            }
        }
        // Rows are kept in m_ActivitiesUI so that DeleteActivitiesStatus can destroy them before
        // the next popup.
        foreach (var _activity in activities) {
            var activityUI = GameObject.Instantiate(PopupActivityPrefab);
            activityUI.transform.SetParent(PopUpActivitiesContent.transform);
            activityUI.GetComponent<UIPopUpActivity>().Init(_activity);
            m_ActivitiesUI.Add(activityUI);
        }
    }

    void DeleteActivitiesStatus() {
        m_displayPassButton = false;
        if (m_ActivitiesUI.Count > 0) {

            foreach (var act in m_ActivitiesUI) {
                UnityEngine.GameObject.Destroy(act);
            }
            // The list is emptied after the destroys are queued, so it holds no references to rows
            // being destroyed.
            m_ActivitiesUI.RemoveRange(0, m_ActivitiesUI.Count);

        }
    }

    public void AffichEndReport() {
        // Replaces the text page, avatar and dialogs with the end report panel. HideEndReport
        // restores the text panel before closing.
        PopUpText.SetActive(false);
        this.PopUpEndReport.SetActive(true);
        PopUpAvatar.SetActive(false);
        PopUpConfirm.SetActive(false);
        PopUpInfo.SetActive(false);
        Show();
    }
    public void HideEndReport() {
        PopUpText.SetActive(true);
        this.PopUpEndReport.SetActive(false);
        Hide();
    }

    public void SetCloseParam(string _param) {
        m_closeParameter = _param;
    }

    public void ClearCloseParam() {
        m_closeParameter = string.Empty;
    }

    public string GetCloseParam() {
        return m_closeParameter;
    }

    public void popupConfirm(string text, Action callback) {
        confirmtext.text = text;
        m_callbackConfirm = callback;
        PopUpConfirm.SetActive(true);
        PopUpInfo.SetActive(false);
        PopUpText.SetActive(false);
        this.PopUpEndReport.SetActive(false);
        Show();
    }
    public void popupConfirm(bool ok) {
        PopUpConfirm.SetActive(false);
        Hide();
        // Cancelling keeps the stored callback, so a later popupInfo() close still runs it unless
        // another dialog has replaced it.
        if (ok) {
            if (m_callbackConfirm != null)
                m_callbackConfirm();
            m_callbackConfirm = null;
        }
    }
    public void popupInfo(string text, Action callback) {
        infoText.text = text;
        m_callbackConfirm = callback;
        PopUpInfo.SetActive(true);
        PopUpText.SetActive(false);
        this.PopUpEndReport.SetActive(false);
        PopUpConfirm.SetActive(false);
        Show();
    }
    public void popupInfo() {
        // Unlike confirm, closing the info dialog always runs the callback once and then clears
        // it.
        if (m_callbackConfirm != null)
            m_callbackConfirm();
        m_callbackConfirm = null;
        PopUpInfo.SetActive(false);
        Hide();
    }

    public void SetObjet(GameObjectAction obj) {
        m_objet = obj;
    }

    public void ShowPopUpImage(string _imgName, float _time) {

        var img = Resources.Load<Sprite>(_imgName);
        // If the resource is missing, the previously assigned sprite stays.
        if (img != null) {
            PopUpImage_Image.sprite = img;
        }

        PopUpImage_Image.preserveAspect = true;
        Show();

        // A nonzero time shows the image for that many seconds through ShowImage and then returns
        // to the text panel. Zero keeps the image up until StopImage.
        if (_time != 0) {
            StartCoroutine(ShowImage(_time));
        } else {
            PopUpImage.SetActive(true);
        }
        PopUpText.SetActive(false);
        this.PopUpEndReport.SetActive(false);
        PopUpAvatar.SetActive(false);
    }
    private IEnumerator ShowImage(float _time) {
        PopUpImage.SetActive(true);
        yield return new WaitForSeconds(_time);
        PopUpImage.SetActive(false);
        PopUpText.SetActive(true);
        // Unlike StopImage, the timed path leaves the avatar hidden and the window open.
        PopUpAvatar.SetActive(false);
    }

    public void StopImage() {
        PopUpImage.SetActive(false);
        PopUpText.SetActive(true);
        PopUpAvatar.SetActive(true);
        Hide();
    }
}
