/*
 * Holds an object path, an animator variable name and a boolean value, all read from and written
 * to required XML attributes. When executed, it asks ContentAnimationManager to launch the
 * animation named by VariableName, passing null as the second argument.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ActionSetAnimatorBool : ActionCYRAVIK
{
    public string ObjetPath;
    public string VariableName;
    public bool Value;


    public void Init(List<TypeDeclencheur> declencheurs, List<TypeDeclencheur> interrupteurs, string description,
                        float delay, string objetPath, string variableName, bool value)
    {
        base.Init(declencheurs, interrupteurs, description, delay, false, string.Empty);
        ObjetPath = objetPath;
        VariableName = variableName;
        Value = value;
    }

    public override void Init(XmlElement xmlElement)
    {
        base.Init(xmlElement);
        ObjetPath = xmlElement.Attributes["objetPath"].Value;
        VariableName = xmlElement.Attributes["variableName"].Value;
        // Convert.ToBoolean accepts "True" or "False" in any letter case, which matches what
        // Convert.ToString writes in ToXML. Any other text throws a FormatException.
        Value = System.Convert.ToBoolean(xmlElement.Attributes["value"].Value);
    }

    public override XmlElement ToXML()
    {
        XmlElement xmlAction = base.ToXML();
        xmlAction.SetAttribute("objetPath", ObjetPath);
        xmlAction.SetAttribute("variableName", VariableName);
        xmlAction.SetAttribute("value", System.Convert.ToString(Value));
        return xmlAction;
    }

    protected override void ExecuteAction()
    {
        ContentAnimationManager.Instance.LunchAnimation(VariableName, null);
        
    }
}
