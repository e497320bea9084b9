/*
 * Sets one activity to the stored status. The activity is found through three indices into
 * MissionScript's task, operation and activity collections. The indices are written as decimal
 * attributes and the status as its enum member name.
 */
using System;
using UnityEngine;
using System.Xml;

public class ActionVEVHActivity : ActionCYRAVIK
{
    public int TacheId;
    public int OperationId;
    public int ActivityId;
    
    public VEVHActivity.Status NewStatus;

    public override void Init(XmlElement xmlElement)
    {
        base.Init(xmlElement);
        TacheId = Convert.ToInt32(xmlElement.Attributes["tache"].Value);
        OperationId = Convert.ToInt32(xmlElement.Attributes["operation"].Value);
        ActivityId = Convert.ToInt32(xmlElement.Attributes["activity"].Value);
        
        // Enum.Parse is case-sensitive here. It also accepts a numeric string, which maps to the
        // member holding that value.
        NewStatus = (VEVHActivity.Status)System.Enum.Parse(typeof(VEVHActivity.Status), xmlElement.Attributes["newStatus"].Value);
    }

    public override XmlElement ToXML()
    {
        XmlElement xmlAction = base.ToXML();
        xmlAction.SetAttribute("tache", Convert.ToString(TacheId));
        xmlAction.SetAttribute("operation", Convert.ToString(OperationId));
        xmlAction.SetAttribute("activity", Convert.ToString(ActivityId));
        xmlAction.SetAttribute("newStatus", System.Enum.GetName(typeof(VEVHActivity.Status), NewStatus));

        return xmlAction;
    }

    protected override void ExecuteAction()
    {
        VEVHActivity activity = MissionScript.Instance.MissionTaches[TacheId].m_TacheOperation[OperationId].m_OperationActivities[ActivityId];
        activity.ActuActivityStatus(NewStatus);
    }
}
