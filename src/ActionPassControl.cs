/*
 * Shows the pass-control popup. The stored text id string is split on '|' into a list and handed
 * to GUIManager. The PopUpScript avatar is then updated, and the base PopUpParameter is passed as
 * its close setting. Text and AvatarName are stored in XML as they are.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ActionPassControl : ActionCYRAVIK {
    public string _avName;
    public string _textId = string.Empty;
    

    public void Init(List<TypeDeclencheur> declencheurs, List<TypeDeclencheur> interrupteurs, string description,
                        float delay, string _Id, string _avatarName)
    {
        base.Init(declencheurs, interrupteurs, description, delay, false, string.Empty);
        _textId = _Id;
        _avName = _avatarName;
    }

    public override void Init(XmlElement xmlElement)
    {
        base.Init(xmlElement);
        _textId = xmlElement.Attributes["Text"].Value;
        _avName = xmlElement.Attributes["AvatarName"].Value;
    }

    public override XmlElement ToXML()
    {
        XmlElement xmlAction = base.ToXML();
        xmlAction.SetAttribute("Text", _textId);
        xmlAction.SetAttribute("AvatarName", _avName);
        return xmlAction;
    }

    protected override void ExecuteAction()
    {
        // Unlike ActionSetUIPopup, the ids stay joined in one string until this point. An empty
        // _textId gives a list with one empty entry, not an empty list.
        List<string> __listText = new List<string>(_textId.Split('|'));
        GUIManager.Instance.SetPopUpPassControlText(__listText);
        GUIManager.Instance.GetGUI<PopUpScript>().ActuAvatarUI(_avName);
        GUIManager.Instance.GetGUI<PopUpScript>().SetCloseParam(PopUpParameter);
    }

}
