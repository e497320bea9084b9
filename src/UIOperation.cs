/*
 * Window holding one button per displayed operation. Each button is made from a prefab with a
 * sprite from Resources/OperationUI, a text id and a number text. A button is added only when no
 * existing button has the same sprite name, text id and number. Each new button becomes
 * m_actualOperationUI and is handed to the mission's current operation. DeleteAllOperationUI
 * destroys all buttons and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIOperation : UIWindow {
    public GameObject UIOperationButtonPrefab;
    public GameObject m_actualOperationUI;

    RectTransform UIPanelTransform;
    List<GameObject> m_affichUiOperation = new List<GameObject>();
    void Awake() {
        UIPanelTransform = GetComponent<RectTransform>();
        GUIManager.Instance.AddWindow(this);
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

    public void DeleteAllOperationUI() {
        foreach (var act in m_affichUiOperation) {
            UnityEngine.GameObject.Destroy(act);
        }
        m_affichUiOperation.RemoveRange(0, m_affichUiOperation.Count);
    }

    public void NewUIOperation(string _spriteName, string _textID, string _nb) {
        bool display = false;
        foreach (var UI in m_affichUiOperation) {
            // All three values must match for a duplicate, so the same sprite with a different
            // number still gets its own button.
            if ((_spriteName == UI.GetComponent<Image>().sprite.name) && (_textID == UI.GetComponent<OperationUIButton>().ButtonTextId && (_nb == UI.GetComponent<OperationUIButton>().m_numberTexte.text))) {
                display = true;
            }
        }
        if (!display) {
            var UIOperationButton = GameObject.Instantiate(UIOperationButtonPrefab);
            UIOperationButton.transform.SetParent(UIPanelTransform);
            UIOperationButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("OperationUI/" + _spriteName);
            // The second child starts hidden on every new button.
            UIOperationButton.transform.GetChild(1).gameObject.SetActive(false);
            m_affichUiOperation.Add(UIOperationButton);
            m_actualOperationUI = UIOperationButton;
            UIOperationButton.GetComponent<OperationUIButton>().ButtonTextId = _textID;
            UIOperationButton.GetComponent<OperationUIButton>().m_numberTexte.text = _nb;
            // Requires the mission's current operation to be set.
            MissionScript.Instance.ActualOperation.setButton(UIOperationButton.GetComponent<OperationUIButton>());
        }else{
            Debug.LogWarning("attention ui de l'opération déjà présente");
        }
    }

}
