/*
 * Abstract base for scripted actions stored as ScriptableObjects: each holds trigger and interrupt
 * lists, an optional delay and a description, and can be rebuilt from or written to an XML
 * element. Subclasses extend Init(XmlElement) and ToXML by calling the base first and then reading
 * or adding their own attributes, and they supply ExecuteAction. Execute is the public entry
 * point: it enforces the clickOnce rule, counts executions and either runs ExecuteAction at once
 * or schedules it on the Managers singleton after Delay seconds. Stop cancels a pending delayed
 * run.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml;
using CustomExtensions;
using UnityEngine.Events;

public abstract class ActionCYRAVIK : ScriptableObject
{
    /***************************************************************************************************************
	* Membres 
	**************************************************************************************************************/
    public enum TypeDeclencheur
    {
        none,
        automatic,
        menu,
        click,
        clickOnce,
        mouseEnter,
        mouseExit,
        trigger_enter,
        trigger_exit,
        playerTrigger_enter,
        playerTrigger_exit,
        startSentence,
        endSentence,
        startIntervention,
        endIntervention,
        network,
        nextVEVHActivity,
        closePopup,
        cameraChanging,
        startOperation,
        endAnimation
    };

    // Event appelé pour les actions sur les popup
    public static UnityEvent<string> closePopup = new MyStringEvent();

    public static UnityEvent newOperation = new UnityEvent();

    // Event appelé pour les actions sur les animations de VEVH terminées
    public static UnityEvent AnimationIsEnding = new UnityEvent();

    // Valide l'activité dans le rapport
    public static UnityEvent ActivityValid = new UnityEvent();

    [HideInInspector]
    public GameObjectAction gameObjectAction;
    [Tooltip("Utilise le mode du player pour savoir si on peut intéragir avec l'objet")]
    public bool UsePlayerMode;

    [Tooltip("Les differents type de declenchement de l'action")]
    public List<TypeDeclencheur> Declencheurs;
    public string PopUpParameter;

    [Tooltip("Les differents type d'interruption de l'action")]
    public List<TypeDeclencheur> Interrupteurs;
    public float Delay;
    public string Description;

    [HideInInspector]
    public bool expand = true;
    /// <summary>
    /// Incremented on every accepted Execute, including delayed runs that are later stopped, and
    /// reset to 0 only by the list-based Init. Within this class only the clickOnce check reads it.
    /// </summary>
    public float NbExecution { get; protected set; }

    /// <summary>
    /// _coroutine holds only the latest delayed run. _stop is checked by every pending DelayAction
    /// after its wait, so Stop also suppresses earlier runs whose handle was overwritten.
    /// </summary>
    Coroutine _coroutine;
    bool _stop = false;

    /// <summary>
    /// Return list of all actions type
    /// </summary>
    /// <returns>List of all actions type</returns>
    public static List<string> GetAllActions()
    {
        // Each name is Type.ToString(), the same form ToXML writes into the type attribute, so the
        // list can be matched against saved elements.
        List<Type> types = Utils.GetAssemblyChildTypes(typeof(ActionCYRAVIK));
        List<string> returnList = new List<string>();
        foreach (Type type in types)
        {
            returnList.Add(type.ToString());
        }

        return returnList;
    }

    #region données
    /// <summary>
    /// Resets NbExecution, so re-initialising an action re-enables a clickOnce trigger. The
    /// subclass Init overloads call this without the last two arguments, leaving UsePlayerMode
    /// false and PopUpParameter empty.
    /// </summary>
    public virtual void Init(List<TypeDeclencheur> declencheurs, List<TypeDeclencheur> interrupteurs, string description,  float delay, bool usePlayerMode = false, string popupParameter = "")
    {
        UsePlayerMode = usePlayerMode;
        NbExecution = 0;
        Declencheurs = declencheurs;
        PopUpParameter = popupParameter;
        Interrupteurs = interrupteurs;
        Description = description;
        Delay = delay;
    }

    public virtual void Init(XmlElement xmlElement)
    {
        // Every attribute read here is optional and falls back to the default that ToXML omits or
        // writes, so a missing attribute gives the same value as a written default.
        bool usePlayerMode = false;
        if (xmlElement.Attributes["usePlayerMode"] != null)
            usePlayerMode = Convert.ToBoolean(xmlElement.Attributes["usePlayerMode"].Value);

        string description = string.Empty;
        if (xmlElement.Attributes["description"] != null)
            description = xmlElement.Attributes["description"].Value;

        float delay = 0;
        if (xmlElement.Attributes["delay"] != null)
            delay = Convert.ToSingle(xmlElement.Attributes["delay"].Value);

        List<TypeDeclencheur> declencheurs = new List<TypeDeclencheur>();
        if (xmlElement.SelectNodes("declencheur") != null)
        {
            foreach (XmlElement elem in xmlElement.SelectNodes("declencheur"))
            {
                // Enum.Parse is case-sensitive here and throws on a name that is not in
                // TypeDeclencheur, so each value must be spelled exactly as an enum member.
                declencheurs.Add((TypeDeclencheur)Enum.Parse(typeof(TypeDeclencheur), elem.Attributes["value"].Value));
            }
        }

        string popupParameter = string.Empty;
        if (xmlElement.Attributes["popUpParam"] != null)
            popupParameter = xmlElement.Attributes["popUpParam"].Value;

        List<TypeDeclencheur> interrupteurs = new List<TypeDeclencheur>();
        if (xmlElement.SelectNodes("interrupteur") != null)
        {
            foreach (XmlElement elem in xmlElement.SelectNodes("interrupteur"))
            {
                interrupteurs.Add((TypeDeclencheur)Enum.Parse(typeof(TypeDeclencheur), elem.Attributes["value"].Value));
            }
        }

        Init(declencheurs, interrupteurs, description, delay, usePlayerMode, popupParameter);
    }

    /// <summary>
    /// serialize action to xml.
    /// </summary>
    /// <returns>XmlElement which is representing the class.</returns>
    public virtual XmlElement ToXML()
    {
        // Each call builds a fresh XmlDocument and the returned element belongs to it, so a caller
        // putting it into another document has to import it first.
        XmlDocument doc = new XmlDocument();
        XmlElement xmlElement = doc.CreateElement("actionElement");
        xmlElement.SetAttribute("type", Convert.ToString(GetType()));
        xmlElement.SetAttribute("usePlayerMode", Convert.ToString(UsePlayerMode));
        if (Description != string.Empty)
            xmlElement.SetAttribute("description", Description);
        if (Delay != 0)
            xmlElement.SetAttribute("delay", Convert.ToString(Delay));

        if (PopUpParameter != string.Empty)
            xmlElement.SetAttribute("popUpParam", PopUpParameter);

        if (Declencheurs != null && Declencheurs.Count != 0)
        {
            foreach (TypeDeclencheur declencheur in Declencheurs)
            {
                XmlElement declencheurXML = doc.CreateElement("declencheur");
                declencheurXML.SetAttribute("value", Enum.GetName(typeof(TypeDeclencheur), declencheur));
                xmlElement.AppendChild(declencheurXML);
            }
        }

        if (Interrupteurs != null && Interrupteurs.Count != 0)
        {
            foreach (TypeDeclencheur interrupteur in Interrupteurs)
            {
                XmlElement interrupteurXML = doc.CreateElement("interrupteur");
                interrupteurXML.SetAttribute("value", Enum.GetName(typeof(TypeDeclencheur), interrupteur));
                xmlElement.AppendChild(interrupteurXML);
            }
        }

        return xmlElement;
    }
    #endregion

    /// <summary>
    /// Execute l'action
    /// </summary>
    /// <returns>True si l'action a été executé ou false si elle ne peut pas être execute</returns>
    public virtual bool Execute()
    {
        // Cleared on each call so that an earlier Stop does not cancel this run.
        _stop = false;
        // With clickOnce listed, only the first call is accepted. NbExecution is 0 then and 1
        // afterwards, so later calls return false without running.
        if (Declencheurs != null && Declencheurs.Contains(TypeDeclencheur.clickOnce) && NbExecution > 0)
        {
            return false;
        }

        NbExecution++;
        // A delay of 0 runs the action synchronously inside this call. Any other value runs it
        // from a coroutine hosted by Managers.Instance, since a ScriptableObject cannot start
        // coroutines itself.
        if (Delay != 0)
        {
            _coroutine = Managers.Instance.StartCoroutine(DelayAction());
        }
        else
        {
            ExecuteAction();
        }

        return true;
    }

    public virtual void Stop()
    {
        // Stop does not undo NbExecution or anything ExecuteAction already did; it only prevents a
        // pending delayed run.
        _stop = true;

        if (_coroutine != null)
        {
            Managers.Instance.StopCoroutine(_coroutine);
        }

        _coroutine = null;
    }

    /// <summary>
    /// Code defini dans les classes qui heritent qui s'execute dans la fonction <see cref="Execute"/>.
    /// </summary>
    protected abstract void ExecuteAction();

    /// <summary>
    /// A utiliser lors d'un deley.
    /// Permet d'arreter l'action si l'action a été appelé plusieurs fois pendant le deley
    /// </summary>
    IEnumerator DelayAction()
    {
        // _stop is read only after the wait, so a Stop during the wait skips the action.
        yield return new WaitForSeconds(Delay);
        if (_stop == false)
            ExecuteAction();
    }

}
