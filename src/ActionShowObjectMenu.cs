/*
 * Opens a radial menu for the clicked object, built from the GameObjectActions on that object
 * whose action lists the menu trigger. Each action's Description is a '/'-separated path. A single
 * segment makes a top-level button, and more segments nest the button inside submenus that the
 * recursive CheckMenu creates or reuses by name. Picking a button hides the menu and executes its
 * action. In Apprentissage mode, a non-empty coach text is shown first in an info popup, and the
 * menu appears only when that popup's callback runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ActionShowObjectMenu : ActionCYRAVIK
{
    public string coachDescription;

    public void Init(List<TypeDeclencheur> declencheurs, List<TypeDeclencheur> interrupteurs, string description,
                        float delay, string CoachDescription)
    {
        base.Init(declencheurs, interrupteurs, description, delay, false, string.Empty);
        coachDescription = CoachDescription;
    }

    public override void Init(XmlElement xmlElement)
    {
        base.Init(xmlElement);
        // Without the attribute, coachDescription keeps its current value. ToXML always writes it.
        if (xmlElement.Attributes["coachDescription"] != null)
            coachDescription = xmlElement.Attributes["coachDescription"].Value;
    }

    public override XmlElement ToXML()
    {
        XmlElement xmlAction = base.ToXML();
        xmlAction.SetAttribute("coachDescription", coachDescription);
        return xmlAction;
    }

    protected override void ExecuteAction()
    {
        if (gameObjectAction != null)
        {
            // Retrouve les gameObjectActions de l'objet déclenchés par le menu
            List<GameObjectAction> gameObjectActions = new List<GameObjectAction>(gameObjectAction.GetComponents<GameObjectAction>());
            List<GameObjectAction> menuActions = gameObjectActions.FindAll(goAction => goAction.action.Declencheurs.Contains(TypeDeclencheur.menu));

            // The menu title is this action's own Description run through TextManager. A null or
            // empty Description gives a menu with no title.
            if (Description != null && Description != string.Empty)
            {
                GUIManager.Instance.GetGUI<ObjectMenuManager>().SetMenu(ParseActions(menuActions), TextManager.GetText(Description));
            }
            else
            {
                GUIManager.Instance.GetGUI<ObjectMenuManager>().SetMenu(ParseActions(menuActions));
            }

            if (MissionScript.Instance.m_ActualMode == MissionScript.GameMode.Apprentissage)
            {
                if (coachDescription != string.Empty)
                {
                    GUIManager.Instance.GetGUI<PopUpScript>().popupInfo(
                                        TextManager.GetText(coachDescription),
                                        () =>
                                        {
                                            GUIManager.Instance.GetGUI<ObjectMenuManager>().Show();
                                            GUIManager.Instance.GetGUI<ObjectMenuManager>().SetPosition(gameObjectAction.clickPos());
                                        }
                                    );
                }
                else
                {
                    GUIManager.Instance.GetGUI<ObjectMenuManager>().Show();
                    GUIManager.Instance.GetGUI<ObjectMenuManager>().SetPosition(gameObjectAction.clickPos());
                }
            }
            else
            {
                GUIManager.Instance.GetGUI<ObjectMenuManager>().Show();
                GUIManager.Instance.GetGUI<ObjectMenuManager>().SetPosition(gameObjectAction.clickPos());
            }
        }

    }

    private List<RadialMenu.IData> ParseActions(List<GameObjectAction> menuActions)
    {
        List<RadialMenu.IData> __datas = new List<RadialMenu.IData>();
        foreach(GameObjectAction goAction in menuActions)
        {
            string __descr = goAction.action.Description;
            // Example: "A/B/C" splits into three segments and goes to CheckMenu, ending as button
            // "C" inside submenu "B" inside submenu "A".
            List<string> __menuPath = new List<string>(__descr.Split('/'));

            if(__menuPath.Count == 1)
            {
                __datas.Add(BuildButton(__menuPath[0], goAction.action));
            }
            else
            {
                CheckMenu(ref __datas, __menuPath, goAction.action);
            }
        }

        return __datas;
    }

    private RadialMenu.DataButton BuildButton(string name, ActionCYRAVIK action)
    {
        return new RadialMenu.DataButton(
                name,
                () =>
                {
                    GUIManager.Instance.GetGUI<ObjectMenuManager>().Hide();
                    action.Execute();
                }
            );
    }
    private RadialMenu.DataMenu BuildMenu(string name)
    {
        return new RadialMenu.DataMenu(
                name,
                new List<RadialMenu.IData>()
            );
    }


    private void CheckMenu(ref List<RadialMenu.IData> datas, List<string> menuPath, ActionCYRAVIK action)
    {
        string menuName = menuPath[0];
        // A match needs both the name and the DataMenu type, so a button and a submenu with the
        // same name stay separate entries. Two actions that share a path prefix land in the same
        // submenu.
        RadialMenu.DataMenu currentMenu = datas.Find(data => data.name == menuName && data is RadialMenu.DataMenu) as RadialMenu.DataMenu;
        if (currentMenu == null)
        {
            currentMenu = BuildMenu(menuName);
            datas.Add(currentMenu);
        }

        if (menuPath.Count == 2)
        {
            currentMenu.AddElement(BuildButton(menuPath[1], action));
        }
        else
        {
            // The list is trimmed in place by one segment per level until two remain: the submenu
            // name and the button name. ParseActions builds a fresh list for each action, so the
            // trimming affects nothing else.
            menuPath.RemoveAt(0);
            CheckMenu(ref currentMenu.elements, menuPath, action);
        }
    }
}
