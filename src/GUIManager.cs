/*
 * Tracks what the mouse pointer is over and keeps a registry of UI windows. Each physics step, if
 * the pointer is over a UI element, it casts a ray into the 3D scene and another through the
 * EventSystem. It caches the nearest hit from each in static fields that the static properties
 * read. Windows are found by exact type, and the pop-up helpers route localized text to the
 * registered PopUpScript.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("CYRAVIK/Manager3d/GUIManager")]
public class GUIManager : MonoBehaviour {
	private static GUIManager _instance;

	public static GUIManager Instance 
	{
		get 
		{
			if (_instance==null)
			{
				_instance = FindObjectOfType<GUIManager>();
			}
			
			
			return _instance;
		}
	}

	/// <summary>
	/// Filled by AddWindow after Awake has created the list.
	/// </summary>
	private List<UIWindow> m_uiWindows;

	public static RaycastHit RaycastGameObject
	{
		get 
		{
			return m_raycastGameObject;
		}
	}

	public static RaycastResult RaycastPointer
	{
		get 
		{
			return m_raycastPointer;
		}
	}

	public static bool IsIgnoringRaycast
	{
		get 
		{
			// False when the cached UI hit has no GameObject, which is the case while nothing has
			// been cached yet.
			return m_raycastPointer.gameObject!=null ? m_raycastPointer.gameObject.layer==LayerMask.NameToLayer("Ignore Raycast") : false;
		}
	}

	public static bool IsOverUI
	{
		get 
		{
			// True only when the nearest UI hit has a RectTransform. The null check comes first so
			// a default RaycastResult gives false.
			return m_raycastPointer.gameObject!=null ? m_raycastPointer.gameObject.transform as RectTransform : false;
		}
	}

	public static bool IsSelectedInput
	{
		get 
		{
			return EventSystem.current.currentSelectedGameObject!=null ? EventSystem.current.currentSelectedGameObject.GetComponent<InputField>()!=null : false;
		}
	}

	private void Awake()
	{
		m_uiWindows = new List<UIWindow>();
	}

	
	private void FixedUpdate()
	{
		// Both caches are refreshed only while the pointer is over an EventSystem object.
		// Otherwise they keep their last values.
		if(EventSystem.current.IsPointerOverGameObject())
		{
			m_raycastGameObject = GetRaycastGameObject();
			
			m_raycastPointer = GetRaycastPointer();
		}
		
	}

	public void AddWindow (UIWindow window)
	{
		m_uiWindows.Add(window);
	}

	public void HideAll()
	{
		foreach(UIWindow window in m_uiWindows)
		{
			window.Hide();
		}
	}

	public T GetGUI<T>() where T : UIWindow
	{
		// Matches the exact runtime type, so a window whose class derives from T is not returned.
		UIWindow window =m_uiWindows.Find(uiWindow=>uiWindow.GetType()==typeof(T));
		return window!=null ? window as T : null;
	}

	public void SetPopUpText(List<string> _textsIds, bool _affichAct=false)
	{
		List<string> texts =new List<string>();
		foreach(var id in _textsIds)
		{
			texts.Add(TextManager.GetText(id, id));
		}

		// Goes through Instance rather than this, so the PopUpScript must be registered on the
		// scene's GUIManager.
		Instance.GetGUI<PopUpScript>().SetPopUpUIList(texts, _affichAct);
		Instance.GetGUI<PopUpScript>().Show();

	}

	public void SetPopUpPassControlText(List<string> _textsId)
	{
		List<string> texts =new List<string>();
		foreach(string id in _textsId)
		{
			texts.Add(TextManager.GetText(id, id));
		}
		
		Instance.GetGUI<PopUpScript>().SetPopUpUIList(texts, false);
		Instance.GetGUI<PopUpScript>().AffichPassButton();
		Instance.GetGUI<PopUpScript>().LunchUI();
	}
	
	private RaycastHit GetRaycastGameObject()
	{
		RaycastHit hit=new RaycastHit();
		
		// If any manager or the camera is missing, the returned hit is the default one, whose
		// collider is null.
		if(CameraManager.Instance!=null && CameraManager.Instance.currentCamera !=null && PlayerModeManager.currentMode!=null)
		{
			Ray ray = CameraManager.Instance.currentCamera.ScreenPointToRay(Input.mousePosition);
			
			// Hits beyond the current mode's interaction distance are ignored. Sorting by distance
			// makes hits[0] the nearest one.
			RaycastHit[] hits = Physics.RaycastAll(ray,PlayerModeManager.currentMode.DistanceToInteractObject).OrderBy((hp)=>hp.distance).ToArray();
			
			
			if(hits.Length>0)
			{
				hit=hits[0];
				
			}
		}
		
		return hit;
	}
	
	private RaycastResult GetRaycastPointer()
	{
		RaycastResult raycastResult=new RaycastResult();
		
		PointerEventData pe = new PointerEventData(EventSystem.current);
		pe.position=Input.mousePosition;
		List<RaycastResult> raycastResults = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pe, raycastResults);
		// Results are sorted by distance so the first entry is the nearest UI hit. With no
		// results, a default RaycastResult is returned.
		raycastResults=raycastResults.OrderBy((hp)=>hp.distance).ToList();
		
		if (raycastResults.Count > 0)
		{
			raycastResult=raycastResults[0];
		}
		
		return raycastResult;
	}

	private static RaycastHit m_raycastGameObject=new RaycastHit();
	private static RaycastResult m_raycastPointer=new RaycastResult();
}
