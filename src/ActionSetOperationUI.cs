/*
 * Adds an entry to the UIOperation panel using the stored sprite name, the base Description and
 * the operation id, which come from the spriteName and operationId XML attributes. A private flag
 * limits this to one time per action instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ActionSetOperationUI : ActionCYRAVIK {
    public string OperationSprite;
    public string OperationId;

    bool m_done;


    public void Init(List<TypeDeclencheur> declencheurs, List<TypeDeclencheur> interrupteurs, string description,
                        float delay, string _spriteName, string _operationId)
    {
        base.Init(declencheurs, interrupteurs, description, delay, false, string.Empty);
        OperationSprite = _spriteName;
        OperationId = _operationId;
    }

    public override void Init(XmlElement xmlElement)
    {
        base.Init(xmlElement);
        OperationSprite = xmlElement.Attributes["spriteName"].Value;
        OperationId = xmlElement.Attributes["operationId"].Value;
    }

    public override XmlElement ToXML()
    {
        XmlElement xmlAction = base.ToXML();
        xmlAction.SetAttribute("spriteName", OperationSprite);
        xmlAction.SetAttribute("operationId", OperationId);
        return xmlAction;
    }

    protected override void ExecuteAction()
    {
        if (GUIManager.Instance.GetGUI<UIOperation>() != null)
        {
            // m_done is never reset, so triggering the same action again adds no duplicate entry.
            // When UIOperation is missing, the flag stays false and a later execution can still
            // add the entry.
            if (!m_done)
            {
                GUIManager.Instance.GetGUI<UIOperation>().NewUIOperation(OperationSprite, Description, OperationId);
                m_done = true;
            }
        }
        else
        {
            Debug.LogError("Le script UIOperation est introuvable");
        }                                        
    }
}
