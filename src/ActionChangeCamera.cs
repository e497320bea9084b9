/*
 * Scripted action that moves the view to a named camera, through the CameraManager with or without
 * a fade. When the name is "third", it instead ends the special camera view of the
 * UISpecificCamera GUI. After switching, it triggers the other actions on the same GameObject that
 * list cameraChanging.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using System.Linq;

public class ActionChangeCamera : ActionCYRAVIK
{
    public string CameraName;
    public bool Fade;
    public float FadeTime;

    public void Init(List<TypeDeclencheur> declencheurs, List<TypeDeclencheur> interrupteurs, string description, float delay, string cameraName, bool fade, float fadeTime)
    {
        base.Init(declencheurs, interrupteurs, description, delay);
        CameraName = cameraName;
        Fade = fade;
        FadeTime = fadeTime;
    }

    public override void Init(XmlElement xmlElement)
	{
        base.Init(xmlElement);
        CameraName = xmlElement.Attributes["cameraName"].Value;
        Fade = Convert.ToBoolean(xmlElement.Attributes["fade"].Value);
        // fade and fadeTime are both required here; reading .Value of a missing attribute throws.
        FadeTime = Convert.ToSingle(xmlElement.Attributes["fadeTime"].Value);
    }

    public override XmlElement ToXML()
    {
        XmlElement returnXml = base.ToXML();
        returnXml.SetAttribute("cameraName", CameraName);
        returnXml.SetAttribute("fade", Convert.ToString(Fade));
        returnXml.SetAttribute("fadeTime", Convert.ToString(FadeTime));
        return returnXml;
    }

    protected override void ExecuteAction()
    {
        if(CameraName == "third")
        {
            GUIManager.Instance.GetGUI<UISpecificCamera>().EndCameraView();
        }
        else if(Fade)
        {
            CameraManager.Instance.SelectCamera(CameraName, FadeTime);
            // Player movement is turned off only when switching to a regular camera; the "third"
            // branch leaves canMove untouched.
            CharacterManager.Instance.PlayerCharacter.playerController.canMove = false;
        }
        else
        {
            CameraManager.Instance.SelectCamera(CameraName);
            CharacterManager.Instance.PlayerCharacter.playerController.canMove = false;
        }

        // Fires every other action on this object that lists cameraChanging.
        GameObjectAction[] gameObjectActions = gameObjectAction.gameObject.GetComponents<GameObjectAction>();

        foreach (GameObjectAction gOA in gameObjectActions)
        {
            // Skipping this action keeps it from re-running itself if it also lists
            // cameraChanging. The others go through Execute, so their own delay and clickOnce
            // rules apply.
            if (gOA.action != this && gOA.action.Declencheurs.Contains(TypeDeclencheur.cameraChanging))
                gOA.action.Execute();

        }
    }
}
