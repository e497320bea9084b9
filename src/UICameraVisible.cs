/*
 * Each time this object is enabled, it shows the UISpecificCamera window.
 */
using UnityEngine;

public class UICameraVisible : MonoBehaviour {

    void OnEnable() {
        GUIManager.Instance.GetGUI<UISpecificCamera>().Show();
    }
}
