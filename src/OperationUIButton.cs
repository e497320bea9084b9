/*
 * Button that shows an operation's progress in the popup, but only while that popup window is
 * closed. CheckUI marks the button done by showing its second child and blocking further clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class OperationUIButton : MonoBehaviour
{
    public string ButtonTextId = string.Empty;
    public List<string> _actList;
    public Text m_numberTexte;

    public void AffichOperationStatus()
    {
        if (GUIManager.Instance.GetGUI<PopUpScript>().windowState == UIWindow.WindowState.Close)
        {
            GUIManager.Instance.GetGUI<PopUpScript>().AffichOperationProgress(ButtonTextId, _actList);
        }
    }

    public void CheckUI()
    {
        // GetChild throws if the button has fewer than two children.
        transform.GetChild(1).gameObject.SetActive(true);
        GetComponent<Button>().interactable = false;
    }
}
