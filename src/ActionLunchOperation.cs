/*
 * Has no settings of its own; when executed, it calls LunchOperation on MissionScript's
 * ActualOperation, and its XML form carries only the base action's attributes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ActionLunchOperation : ActionCYRAVIK
{

    public void Init(List<TypeDeclencheur> declencheurs, List<TypeDeclencheur> interrupteurs, string description,
                        float delay, string _spriteName, List<string> _actList)
    {
        base.Init(declencheurs, interrupteurs, description, delay, false, string.Empty);
    }

    public override void Init(XmlElement xmlElement)
    {
        base.Init(xmlElement);
    }

    public override XmlElement ToXML()
    {
        XmlElement xmlAction = base.ToXML();
        return xmlAction;
    }

    protected override void ExecuteAction()
    {
       MissionScript.Instance.ActualOperation.LunchOperation();
    }
}
