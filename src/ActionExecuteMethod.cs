/*
 * Calls a named method through Unity's SendMessage, either on the action's own GameObjectAction
 * component or on a GameObject found by name, optionally passing one string parameter.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ActionExecuteMethod : ActionCYRAVIK
{
    public string Target;
    public string Method;
    public string Parameter;

    public void Init(List<TypeDeclencheur> declencheurs, List<TypeDeclencheur> interrupteurs, string description, float delay, string target, string method, string parameter)
    {
        base.Init(declencheurs, interrupteurs, description, delay);
        Target = target;
        Method = method;
        Parameter = parameter;
    }

    public override void Init(XmlElement xmlElement)
    {
        base.Init(xmlElement);
        Target = xmlElement.Attributes["target"].Value;
        Method = xmlElement.Attributes["method"].Value;
        // parameter is optional; when it is absent, Parameter keeps its current value.
        if (xmlElement.Attributes["parameter"] != null)
        {
            Parameter = xmlElement.Attributes["parameter"].Value;
        }
    }

    public override XmlElement ToXML()
    {
        XmlElement returnXml = base.ToXML();
        returnXml.SetAttribute("target", Target);
        returnXml.SetAttribute("method", Method);
        returnXml.SetAttribute("parameter", Parameter);
        return returnXml;
    }

    protected override void ExecuteAction()
    {
        // An empty Target sends the message to the GameObject that owns this action's component.
        if(Target == string.Empty)
        {
            if (Parameter == string.Empty)
            {
                // Without a parameter the default RequireReceiver option applies, so Unity logs an
                // error if no component has the method. With a parameter, a missing receiver is
                // ignored.
                gameObjectAction.SendMessage(Method);
            }
            else
            {
                gameObjectAction.SendMessage(Method, Parameter, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            // GameObject.Find matches only active objects, by name or hierarchy path.
            if (GameObject.Find(Target) != null)
            {
                if (Parameter == string.Empty)
                {
                    GameObject.Find(Target).SendMessage(Method);
                }
                else
                {
                    GameObject.Find(Target).SendMessage(Method, Parameter, SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                Debug.LogError("GameObject null dans ActionExecuteMethod");
            }
        }
    }
}
