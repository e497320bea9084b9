/*
 * Scripted action that switches cameras through the CameraManager singleton. On execution it
 * disables either every camera or only the named one, then re-enables the named camera when Enable
 * is set. It round-trips its three settings through XML on top of the base action attributes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public class ActionActiveCamera : ActionCYRAVIK
{
    public string CameraName;
    public bool Enable;
    public bool DisableAll;

    public void Init(List<TypeDeclencheur> declencheurs, List<TypeDeclencheur> interrupteurs, string description, float delay, string cameraName, bool enable, bool disableAll)
    {
        base.Init(declencheurs, interrupteurs, description, delay);
        CameraName = cameraName;
        Enable = enable;
        DisableAll = disableAll;
    }

    public override void Init(XmlElement xmlElement)
    {
        base.Init(xmlElement);
        CameraName = xmlElement.Attributes["cameraName"].Value;
        Enable = Convert.ToBoolean(xmlElement.Attributes["enable"].Value);

        // disableAll is optional in XML. When it is absent, DisableAll keeps its current value
        // (false on a fresh instance), although ToXML always writes it.
        if (xmlElement.Attributes["disableAll"] != null)
        {
            DisableAll = Convert.ToBoolean(xmlElement.Attributes["disableAll"].Value);
        }
    }

    public override XmlElement ToXML()
    {
        XmlElement returnXml = base.ToXML();
        returnXml.SetAttribute("cameraName", CameraName);
        returnXml.SetAttribute("enable", Convert.ToString(Enable));
        returnXml.SetAttribute("disableAll", Convert.ToString(DisableAll));
        return returnXml;
    }

    protected override void ExecuteAction()
    {
        if(DisableAll)
        {
            CameraManager.Instance.DisableAllCamera();
        }
        else
        {
            CameraManager.Instance.DisableCamera(CameraName);
        }

        // Runs after the disable step, so with Enable set the named camera is enabled last,
        // whichever branch ran above.
        if(Enable)
        {
            CameraManager.Instance.EnableCamera(CameraName);
        }
    }
}
