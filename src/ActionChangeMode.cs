/*
 * Switches the player mode by invoking the static generic PlayerModeManager.SetMode through
 * reflection, with the type named by Mode as its type argument.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using System.Reflection;

public class ActionChangeMode : ActionCYRAVIK
{
    public string Mode;

    public void Init(List<TypeDeclencheur> declencheurs, List<TypeDeclencheur> interrupteurs, string description, float delay, string mode)
    {
        base.Init(declencheurs, interrupteurs, description, delay);
        Mode = mode;
    }

    public override void Init(XmlElement xmlElement)
    {
        base.Init(xmlElement);
        Mode = xmlElement.Attributes["mode"].Value;
    }

    public override XmlElement ToXML()
    {
        XmlElement returnXml = base.ToXML();
        returnXml.SetAttribute("mode", Mode);
        return returnXml;
    }

    protected override void ExecuteAction()
    {
        // Type.GetType needs an assembly-qualified name unless the type is in the calling assembly
        // or mscorlib. An unresolved name gives null, and MakeGenericMethod then throws.
        typeof(PlayerModeManager).GetMethod("SetMode").MakeGenericMethod(Type.GetType(Mode)).Invoke(null, new object[] { });
    }
}
