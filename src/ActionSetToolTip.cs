/*
 * Sets the shared tooltip text, then shows or hides it. Depending on useTextManager, the text is
 * either a key looked up through TextManager or used as written. Stopping the action always hides
 * the tooltip, whatever Show holds.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ActionSetToolTip : ActionCYRAVIK {
    public string Tooltip; /// noarmalement on passe le texte dans un textmanager en XML
    public bool Show;
    public bool useTextManager = true;

    public void Init(List<TypeDeclencheur> declencheurs, List<TypeDeclencheur> interrupteurs, string description,
                        float delay, string tooltip, bool show, bool useTextManager)
    {
        base.Init(declencheurs, interrupteurs, description, delay, false, string.Empty);
        Tooltip = tooltip;
        Show = show;
        this.useTextManager = useTextManager;
    }

    public override void Init(XmlElement xmlElement)
    {
        base.Init(xmlElement);
        Tooltip = xmlElement.Attributes["tooltip"].Value;
        Show = Convert.ToBoolean(xmlElement.Attributes["show"].Value);
        // An element without useTextManager falls back to true, the field's default. ToXML always
        // writes the attribute, so saved actions state it explicitly.
        if (xmlElement.HasAttribute("useTextManager"))
            useTextManager = Convert.ToBoolean(xmlElement.Attributes["useTextManager"].Value);
        else
            useTextManager = true;
    }

    public override XmlElement ToXML()
    {
        XmlElement xmlAction = base.ToXML();
        xmlAction.SetAttribute("tooltip", Tooltip);
        xmlAction.SetAttribute("show", Convert.ToString(Show));
        xmlAction.SetAttribute("useTextManager", Convert.ToString(useTextManager));
        return xmlAction;
    }

    protected override void ExecuteAction()
    {
        if (useTextManager)
        {
            ToolTipManager.Instance.SetTooltip(TextManager.GetText(Tooltip));
        }
        else
        {
            ToolTipManager.Instance.SetTooltip(Tooltip);
        }
        // Display runs after the text is set, so with Show true the new text is what appears. With
        // Show false the text is still replaced, just hidden.
        ToolTipManager.Instance.Display(Show);
    }

    public override void Stop()
    {
        base.Stop();
        ToolTipManager.Instance.Display(false); /// ligne ajouté lors du déclenchement du trigger sortie d'objet nécessaire avec les nouveaux objets outils qui étaient pas destroy après leur utilisation
    }
}
