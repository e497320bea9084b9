/*
 * Switches GameManager's state when executed. The target state is stored as a type name in the
 * newState attribute and is resolved with Type.GetType only when the action runs.
 */
using UnityEngine;
using System.Xml;

public class ActionSetState : ActionCYRAVIK
{
    public string NewState;

    public override void Init(XmlElement xmlElement)
    {
        base.Init(xmlElement);
        NewState = xmlElement.Attributes["newState"].Value;
    }

    public override XmlElement ToXML()
    {
        XmlElement xmlAction = base.ToXML();
        xmlAction.SetAttribute("newState", NewState);
        return xmlAction;
    }

    protected override void ExecuteAction()
    {
        GameManager.Instance.SetState(System.Type.GetType(NewState));
    }
}
