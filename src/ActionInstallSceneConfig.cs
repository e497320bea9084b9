/*
 * Action that replaces the current scene configuration: on execution it removes all installed
 * configs through SceneConfigManager and installs the entries in Datas. In XML those entries are
 * stored as a single Data attribute of name@gameObjectId pairs joined with '|'.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;

public class ActionInstallSceneConfig : ActionCYRAVIK
{
    public string SceneConfigName;

    public string gameObjectId;
    /// <summary>
    /// Starts empty here. The list-based Init replaces this reference with the caller's list rather
    /// than copying its entries.
    /// </summary>
    public List<SceneConfigManager.Data> Datas = new List<SceneConfigManager.Data>();
    public List<string> actionsGroupsId;

    public void Init(List<TypeDeclencheur> declencheurs, List<TypeDeclencheur> interrupteurs, string description, float delay, List<SceneConfigManager.Data> m_datas)
    {
        base.Init(declencheurs, interrupteurs, description, delay);
        Datas = m_datas;
    }

    public override void Init(XmlElement xmlElement)
    {
        base.Init(xmlElement);
        // GetAttribute returns an empty string for a missing attribute, so these two attributes
        // are optional, unlike Data, which must be present.
        SceneConfigName = xmlElement.GetAttribute("sceneConfigName");
        gameObjectId = xmlElement.GetAttribute("gameObjectId");

        string lData = (xmlElement.Attributes["Data"].Value);
        string[] tempSePar = lData.Split(new char[] { '|' });
        List<string> Ldata = new List<string>(tempSePar);

        foreach (string db in Ldata)
        {
            // Example: "a@1|b@2" yields two entries, (a, 1) and (b, 2). A segment with no '@', or
            // with more than one, does not split into exactly 2 parts, so it is skipped with an
            // error log.
            string[] tempSePar2 = db.Split(new char[] { '@' });
            if (tempSePar2.Length == 2)
            {
                SceneConfigManager.Data data = new SceneConfigManager.Data();
                data.name = tempSePar2[0];
                data.gameObjectId = tempSePar2[1];
                Datas.Add(data);
            }
            else
            {
                Debug.LogError("pas de données à lire // possible erreur dans la config");
            }
        }
    }

    public override XmlElement ToXML()
    {
        XmlElement returnXml = base.ToXML();

        returnXml.SetAttribute("sceneConfigName", SceneConfigName);
        returnXml.SetAttribute("gameObjectId", gameObjectId);

        string allData = string.Empty;
        if (Datas.Count > 0)
        {
            List<string> Ldata = new List<string>();
            foreach (SceneConfigManager.Data data in Datas)
            {
                string temp = data.name + "@" + data.gameObjectId;
                Ldata.Add(temp);
            }

            // Written in the same name@id|name@id layout that Init(XmlElement) parses.
            allData = string.Join("|", Ldata.ToArray());
        }
        returnXml.SetAttribute("Data", allData);

        return returnXml;
    }

    protected override void ExecuteAction()
    {
        SceneConfigManager.RemoveAllSceneConfig();
        SceneConfigManager.InstallSceneConfig(Datas);
    }
}
