using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Installs the actions of a scene configuration on the scene's objects. A configuration is an XML
/// data file of named scene configs; each lists objects by id (a GameObject.Find path) with the
/// actionElement XML that ActionCYRAVIK.ToXML writes:
/// configuration/sceneConfig[@name]/object[@id]/actionElement.
/// </summary>
public static class SceneConfigManager
{
    [Serializable]
    public class Data
    {
        public string name;
        public string gameObjectId;
    }

    private static XmlDocument m_configuration;
    private static List<GameObjectAction> m_installedActions = new List<GameObjectAction>();

    /// <summary>
    /// Installs the scene config named sceneConfig of the configuration data file; an empty name
    /// installs its first scene config. The last three parameters are accepted but not used: callers
    /// pass null, 0, 0.
    /// </summary>
    public static void InstallSceneConfig(string configuration, string sceneConfig, List<string> actionsGroupsId, int first, int last)
    {
        string text = DataManager.GetData(configuration) as string;
        if (text == null)
        {
            Debug.LogError("SceneConfigManager => InstallSceneConfig : configuration introuvable " + configuration);
            return;
        }

        m_configuration = new XmlDocument();
        m_configuration.LoadXml(text);

        XmlElement scene = FindSceneConfig(sceneConfig);
        if (scene == null)
        {
            Debug.LogError("SceneConfigManager => InstallSceneConfig : scene config introuvable " + sceneConfig);
            return;
        }
        foreach (XmlElement objectXml in scene.SelectNodes("object"))
        {
            InstallObject(objectXml);
        }
    }

    /// <summary>
    /// Installs, from the configuration installed last, what scene config name holds for object
    /// gameObjectId.
    /// </summary>
    public static void InstallSceneConfig(List<Data> datas)
    {
        foreach (Data data in datas)
        {
            XmlElement scene = m_configuration != null ? FindSceneConfig(data.name) : null;
            if (scene == null)
            {
                Debug.LogError("SceneConfigManager => InstallSceneConfig : scene config introuvable " + data.name);
                continue;
            }
            foreach (XmlElement objectXml in scene.SelectNodes("object"))
            {
                if (objectXml.GetAttribute("id") == data.gameObjectId)
                {
                    InstallObject(objectXml);
                }
            }
        }
    }

    /// <summary>
    /// Sends the exits of every installed action and removes them.
    /// </summary>
    public static void RemoveAllSceneConfig()
    {
        foreach (GameObjectAction gameObjectAction in m_installedActions)
        {
            if (gameObjectAction != null)
            {
                gameObjectAction.DestroyAction();
            }
        }
        m_installedActions.Clear();
    }

    private static XmlElement FindSceneConfig(string name)
    {
        foreach (XmlElement scene in m_configuration.SelectNodes("configuration/sceneConfig"))
        {
            if (string.IsNullOrEmpty(name) || scene.GetAttribute("name") == name)
            {
                return scene;
            }
        }
        return null;
    }

    private static void InstallObject(XmlElement objectXml)
    {
        GameObject target = GameObject.Find(objectXml.GetAttribute("id"));
        if (target == null)
        {
            Debug.LogError("SceneConfigManager => objet introuvable " + objectXml.GetAttribute("id"));
            return;
        }

        foreach (XmlElement actionXml in objectXml.SelectNodes("actionElement"))
        {
            // The component rebuilds its action from the type and xml when it is first read.
            GameObjectAction gameObjectAction = target.AddComponent<GameObjectAction>();
            gameObjectAction.typeString = actionXml.GetAttribute("type");
            gameObjectAction.xml = actionXml.OuterXml;
            m_installedActions.Add(gameObjectAction);
        }
    }
}
