/*
 * Fills the shared popup with a list of text ids, an avatar, the base PopUpParameter close setting
 * and the triggering object. The ids are held as a list and flattened to one '|'-separated Text
 * attribute in XML.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;


public class ActionSetUIPopup : ActionCYRAVIK {

    public string _avName;
    public List<string> _textIds = new List<string>();

    public void Init(List<TypeDeclencheur> declencheurs, List<TypeDeclencheur> interrupteurs, string description,
                        float delay, List<string> _textIdList, string _avatarName)
    {
        base.Init(declencheurs, interrupteurs, description, delay, false, string.Empty);
        // The caller's list is stored by reference, so later changes to it also show up in this
        // action.
        _textIds = _textIdList;
        _avName = _avatarName;
    }

    public override void Init(XmlElement xmlElement)
    {
        base.Init(xmlElement);
        // Text is '|' separated; "a|b|c" gives three ids, "" none, and ToXML joins them back the
        // same way.
        string __textAttribute = xmlElement.Attributes["Text"].Value;
        string[] __text = __textAttribute == string.Empty ? new string[0] : __textAttribute.Split('|');
        _textIds = new List<string>(__text);
        _avName = xmlElement.Attributes["AvatarName"].Value;
    }

    public override XmlElement ToXML()
    {
        XmlElement xmlAction = base.ToXML();
        if(_textIds != null)
        {
            string __text = string.Join("|", _textIds.ToArray());
            xmlAction.SetAttribute("Text", __text);
        }
        xmlAction.SetAttribute("AvatarName", _avName);
        return xmlAction;
    }

    protected override void ExecuteAction()
    {
        // An empty id list leaves the popup's current text as it was. Avatar, close parameter and
        // object are still set on every execution.
        if (_textIds.Count > 0)
        {
            GUIManager.Instance.SetPopUpText(_textIds, false);
        }
        GUIManager.Instance.GetGUI<PopUpScript>().ActuAvatarUI(_avName);
        GUIManager.Instance.GetGUI<PopUpScript>().SetCloseParam(PopUpParameter);
        GUIManager.Instance.GetGUI<PopUpScript>().SetObjet(gameObjectAction);
    }
}
