/*
 * Binds one action object to a GameObject, running it on the triggers listed in its Declencheurs
 * and stopping it on those listed in its Interrupteurs. Triggers come from pointer enter, exit and
 * click, physics triggers, Start, and static events for popup close, new operation, activity
 * validation and animation end. The action is kept as a type name plus XML, and the action getter
 * rebuilds it on first read. In player mode, interaction is allowed only within the mode's reach
 * distance. Listeners added in Awake are removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Xml;

/// <summary>
/// Class used to execute an Action, who is attach with it
/// </summary>
[AddComponentMenu("CYRAVIK/GameObjectAction")]
public class GameObjectAction : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
  /// <summary>
  /// Runtime type name passed to ScriptableObject.CreateInstance; Serialize writes it together with
  /// xml.
  /// </summary>
  [HideInInspector]
  public string typeString;

  [HideInInspector]
  public string xml;

  ActionCYRAVIK _action;
  public ActionCYRAVIK action
  {
    get
    {
      // The action is rebuilt only when no instance exists yet and a type name is set; an empty
      // name leaves the action null. Every read restores the back-link to this component.
      if (typeString != null && typeString != string.Empty
        && _action == null)
      {
        _action = ScriptableObject.CreateInstance(typeString) as ActionCYRAVIK;
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(xml);
        _action.Init(xmlDoc.DocumentElement);
      }
      if (_action != null)
        _action.gameObjectAction = this;
      return _action;
    }
    set
    {
      _action = value;
      Serialize();
    }
  }

  /// <summary>
  /// They record whether the pointer is over the object and whether it is inside a trigger, so
  /// OnDisable and DestroyAction can send the matching exit events.
  /// </summary>
  bool _isTrigger;
  bool _isOver;
  /// <summary>
  /// Read as the next edge Update will fire while the pointer is over: Enter means the enter
  /// reaction is still pending, and Exit means it has fired and an exit is due once interaction is
  /// lost.
  /// </summary>
  enum PointerState
  {
    Enter,
    Exit
  };
  PointerState _pointerState;
  public Vector3 m_clickpos;

  /// <summary>
  /// Init action the be serialize in xml
  /// </summary>
  /// <param name="action"></param>
  public void Init(ActionCYRAVIK action)
  {
    action.gameObjectAction = this;
    _action = action;
    _isOver = false;
    _isTrigger = false;
    Serialize();
  }

  /// <summary>
  /// Serialize the action in xml
  /// </summary>
  public void Serialize()
  {
    typeString = _action.GetType().ToString();
    xml = _action.ToXML().OuterXml;
  }

  void OnDisable()
  {
    // A trigger exit with a null collider fires only trigger_exit reactions, since the
    // player-specific checks need a collider.
    if (_isOver)
      OnPointerExit(null);
    if (_isTrigger)
      OnTriggerExit(null);
  }

  void OnDestroy()
  {
    ActionCYRAVIK.closePopup.RemoveListener(OnClosePopup);
    ActionCYRAVIK.newOperation.RemoveListener(OnNewOperation);
    ActionCYRAVIK.ActivityValid.RemoveListener(OnValidActivity);
    ActionCYRAVIK.AnimationIsEnding.RemoveListener(OnAnimationEnd);
    // Reading action here can build the instance just to destroy it.
    if (action != null)
      DestroyImmediate(action);
  }

  void Awake()
  {
    ActionCYRAVIK.closePopup.AddListener(OnClosePopup);
    ActionCYRAVIK.newOperation.AddListener(OnNewOperation);
    ActionCYRAVIK.ActivityValid.AddListener(OnValidActivity);
    ActionCYRAVIK.AnimationIsEnding.AddListener(OnAnimationEnd);
  }

  void Start()
  {
    // Automatic triggers run once at start; when both lists contain automatic, Execute runs before
    // Stop.
    if (action.Declencheurs.Contains(ActionCYRAVIK.TypeDeclencheur.automatic))
      ExecuteAction();
    if (action.Interrupteurs.Contains(ActionCYRAVIK.TypeDeclencheur.automatic))
      StopAction();
  }

  void Update()
  {
    if (_isOver)
    {
      // For example, if the player walks out of reach while the pointer stays over, mouseExit
      // fires; on walking back in, mouseEnter fires again.
      if (CanInteract && !GUIManager.IsOverUI)
      {
        if (_pointerState == PointerState.Enter)
        {
          _pointerState = PointerState.Exit;
          if (action.Declencheurs.Contains(ActionCYRAVIK.TypeDeclencheur.mouseEnter))
            ExecuteAction();
          if (action.Interrupteurs.Contains(ActionCYRAVIK.TypeDeclencheur.mouseEnter))
            StopAction();
        }
      }
      else if (_pointerState == PointerState.Exit)
      {
        _pointerState = PointerState.Enter;
        if (action.Declencheurs.Contains(ActionCYRAVIK.TypeDeclencheur.mouseExit))
          ExecuteAction();
        if (action.Interrupteurs.Contains(ActionCYRAVIK.TypeDeclencheur.mouseExit))
          StopAction();
      }
    }
  }

  void OnClosePopup(string exec_name)
  {
    if (action.Declencheurs.Contains(ActionCYRAVIK.TypeDeclencheur.closePopup))
    {
      // The name of this GameObject must match exec_name, or exec_name must be UI, which reaches
      // every listener. With no close parameter set, only actions without a PopUpParameter run.
      // Otherwise only a matching action runs and then clears the parameter, so later listeners
      // see it as empty.
      if (action.gameObjectAction.name == exec_name)
      {
        if (GUIManager.Instance.GetGUI<PopUpScript>().GetCloseParam() == string.Empty)
        {
          if (action.PopUpParameter == string.Empty)
          {
            ExecuteAction();
          }
        }
        else if (action.PopUpParameter == GUIManager.Instance.GetGUI<PopUpScript>().GetCloseParam())
        {
          ExecuteAction();
          GUIManager.Instance.GetGUI<PopUpScript>().ClearCloseParam();
        }
      } 
      else if (exec_name == "UI")
      {
        if (GUIManager.Instance.GetGUI<PopUpScript>().GetCloseParam() == string.Empty)
        {
          if (action.PopUpParameter == string.Empty)
          {
            ExecuteAction();
          }
        }
        else if (action.PopUpParameter == GUIManager.Instance.GetGUI<PopUpScript>().GetCloseParam())
        {
          ExecuteAction();
          GUIManager.Instance.GetGUI<PopUpScript>().ClearCloseParam();
        }
      }
    }
  }

  void OnNewOperation()
  {
    if(action.Declencheurs.Contains(ActionCYRAVIK.TypeDeclencheur.startOperation))
      ExecuteAction();
  }

  void OnValidActivity()
  {
    if (action.Declencheurs.Contains(ActionCYRAVIK.TypeDeclencheur.nextVEVHActivity))
      ExecuteAction();
  }

  void OnAnimationEnd()
  {
    if (action.Declencheurs.Contains(ActionCYRAVIK.TypeDeclencheur.endAnimation))
      ExecuteAction();
  }

  void OnTriggerEnter(Collider col)
  {
    _isTrigger = true;
    // A player-only trigger is checked only when the any-collider trigger is not listed, and it
    // fires only for the player character's object.
    if (action.Declencheurs.Contains(ActionCYRAVIK.TypeDeclencheur.trigger_enter))
      ExecuteAction();
    else if (action.Declencheurs.Contains(ActionCYRAVIK.TypeDeclencheur.playerTrigger_enter))
    {
      if (CharacterManager.Instance.PlayerCharacter.gameObject == col.gameObject)
        ExecuteAction();
    }

    if (action.Interrupteurs.Contains(ActionCYRAVIK.TypeDeclencheur.trigger_enter))
      StopAction();
    else if (action.Interrupteurs.Contains(ActionCYRAVIK.TypeDeclencheur.playerTrigger_enter))
    {
      if (CharacterManager.Instance.PlayerCharacter.gameObject == col.gameObject)
        StopAction();
    }
  }

  void OnTriggerExit(Collider col)
  {
    _isTrigger = false;
    if (action.Declencheurs.Contains(ActionCYRAVIK.TypeDeclencheur.trigger_exit))
      ExecuteAction();
    else if (action.Declencheurs.Contains(ActionCYRAVIK.TypeDeclencheur.playerTrigger_exit))
    {
      if (col != null && CharacterManager.Instance.PlayerCharacter.gameObject == col.gameObject)
        ExecuteAction();
    }

    if (action.Interrupteurs.Contains(ActionCYRAVIK.TypeDeclencheur.trigger_exit))
      StopAction();
    else if (action.Interrupteurs.Contains(ActionCYRAVIK.TypeDeclencheur.playerTrigger_exit))
    {
      if (col != null && CharacterManager.Instance.PlayerCharacter.gameObject == col.gameObject)
        StopAction();
    }
  }

  public void OnPointerClick(PointerEventData eventData)
  {
    m_clickpos = eventData.position;

    // Click and clickOnce are handled alike here. Execution needs CanInteract, but stopping does
    // not.
    if (action.Declencheurs.Contains(ActionCYRAVIK.TypeDeclencheur.click) 
      || action.Declencheurs.Contains(ActionCYRAVIK.TypeDeclencheur.clickOnce))
    {
      if (CanInteract)
        ExecuteAction();
    }
    if (action.Interrupteurs.Contains(ActionCYRAVIK.TypeDeclencheur.click)
      || action.Interrupteurs.Contains(ActionCYRAVIK.TypeDeclencheur.clickOnce))
      StopAction();
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    _isOver = true;
    // Out of reach, the enter edge is left to Update, which fires it once interaction is allowed.
    _pointerState = CanInteract ? PointerState.Exit : PointerState.Enter;
    if (_pointerState == PointerState.Enter)
      return;
    if (action.Declencheurs.Contains(ActionCYRAVIK.TypeDeclencheur.mouseEnter))
      ExecuteAction();
    if (action.Interrupteurs.Contains(ActionCYRAVIK.TypeDeclencheur.mouseEnter))
      StopAction();
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    _isOver = false;
    // Exit reactions fire even if the enter reaction was held back because interaction was not
    // allowed.
    _pointerState = PointerState.Exit;
    if (action.Declencheurs.Contains(ActionCYRAVIK.TypeDeclencheur.mouseExit))
      ExecuteAction();
    if (action.Interrupteurs.Contains(ActionCYRAVIK.TypeDeclencheur.mouseExit))
      StopAction();
  }

  public void DestroyAction()
  {
    if (_isOver)
      OnPointerExit(null);
    if (_isTrigger)
      OnTriggerExit(null);
    // Only this component is destroyed, and its OnDestroy then destroys the action.
    Destroy(this);
  }

  public bool CanInteract
  {
    get
    {
      // Without an action, or when the action does not use player mode, interaction is always
      // allowed. Otherwise the reach check is inclusive: at a distance of 3 with a reach of 2.5 it
      // returns false.
      if(action == null || !action.UsePlayerMode)
        return true;

      if (PlayerModeManager.currentMode == null || CharacterManager.Instance.PlayerCharacter == null)
        return false;

      return PlayerModeManager.currentMode.DistanceToInteractObject >= Vector3.Distance(this.gameObject.transform.position, CharacterManager.Instance.PlayerCharacter.transform.position);
    }
  }

  public Vector3 clickPos()
  {
    return m_clickpos;
  }

  void ExecuteAction()
  {
    action.Execute();
  }

  void StopAction()
  {
    action.Stop();
  }
}
