/*
 * Flips a boolean parameter on an Animator. The action is configured in code or read from an XML
 * element, and written back to XML. When it runs, it reads the parameter's current value and sets
 * the opposite. The Animator comes from the object found at ObjetPath, or from the action's own
 * gameObjectAction when the path is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ActionInvertAnimatorBool : ActionCYRAVIK
{
    public string ObjetPath;
    public string VariableName;


    public void Init(List<TypeDeclencheur> declencheurs, List<TypeDeclencheur> interrupteurs, string description,
                        float delay, string objetPath, string variableName)
    {
        base.Init(declencheurs, interrupteurs, description, delay, false, string.Empty);
        ObjetPath = objetPath;
        VariableName = variableName;
    }

    public override void Init(XmlElement xmlElement)
    {
        base.Init(xmlElement);
        // objetPath is optional in the XML. A missing attribute becomes an empty string, which
        // ToXML then leaves out and ExecuteAction reads as "use gameObjectAction".
        if (xmlElement.HasAttribute("objetPath"))
            ObjetPath = xmlElement.Attributes["objetPath"].Value;
        else
            ObjetPath = string.Empty;
        VariableName = xmlElement.Attributes["variableName"].Value;
    }

    public override XmlElement ToXML()
    {
        XmlElement xmlAction = base.ToXML();
        if (ObjetPath != string.Empty)
            xmlAction.SetAttribute("objetPath", ObjetPath);
        xmlAction.SetAttribute("variableName", VariableName);
        return xmlAction;
    }

    protected override void ExecuteAction()
    {
        Animator animator = null;
        if (ObjetPath != string.Empty)
        {
            animator = GameObject.Find(ObjetPath).GetComponent<Animator>();
        }
        else if (gameObjectAction != null)
        {
            animator = gameObjectAction.GetComponent<Animator>();
        }

        animator.SetBool(VariableName, !animator.GetBool(VariableName));
    }
}
