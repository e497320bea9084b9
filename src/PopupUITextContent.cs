/*
 * Launching this content sets the popup text from XmlTextIds and the activities flag; AvatarUiName
 * is not read here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

[Serializable]
public class PopupUITextContent : Content {

    public string AvatarUiName;
    public List<string> XmlTextIds;
    public bool AffichActivities;

    public override void LunchContent() {    
        GUIManager.Instance.SetPopUpText(XmlTextIds, AffichActivities);
    }
}
