/*
 * When executed, plays a named sound through AudioManager. The sound name is the only field beyond
 * the base action's own, and it travels through XML as the required "son" attribute.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ActionJouerSon : ActionCYRAVIK
{
    public string Son;

    public void Init(List<TypeDeclencheur> declencheurs, List<TypeDeclencheur> interrupteurs, string description,
                        float delay, string son)
    {
        base.Init(declencheurs, interrupteurs, description, delay, false, string.Empty);
        Son = son;
    }

    public override void Init(XmlElement xmlElement)
    {
        base.Init(xmlElement);
        Son = xmlElement.Attributes["son"].Value;
    }

    public override XmlElement ToXML()
    {
        XmlElement xmlAction = base.ToXML();
        xmlAction.SetAttribute("son", Son);
        return xmlAction;
    }

    protected override void ExecuteAction()
    {
        AudioManager.Instance.Play(Son);
    }
}
