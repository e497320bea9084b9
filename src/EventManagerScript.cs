/*
 * Exposes parameterless public methods that trigger scene effects: setting an animator flag,
 * showing or hiding pop-up images, switching the camera, and stopping a key's flashing highlight.
 * The Animator is cached in Awake, so ActiveVATMorph later does nothing on an object without one.
 */
using UnityEngine;
using UnityEngine.UI;
using HighlightingSystem;

public class EventManagerScript : MonoBehaviour
{
	private Animator m_animator;

	void Awake()
	{
		m_animator = GetComponent<Animator>();
	}

	public void ActiveVATMorph()
	{
		if(m_animator != null) 
		{
			m_animator.SetBool("Servante_VAT_Morph", true);
		}
	}

	public void AffichORImage()
	{
		GUIManager.Instance.GetGUI<PopUpScript>().ShowPopUpImage("OperationUI/OR", 0f);
	}

	public void AffichHabilitationImage()
	{
		GUIManager.Instance.GetGUI<PopUpScript>().ShowPopUpImage("OperationUI/Titre habilitation", 0f);
	}

	public void StopAffichPopUpImage()
	{
		GUIManager.Instance.GetGUI<PopUpScript>().StopImage();
	}

	public void AffichCameraCoffre()
	{
		CameraManager.Instance.SelectCamera("Camera_Voiture_Coffre");
	}

	public void StopMeeCle()
	{
		// The slash-separated name is treated as a hierarchy path, and only an active object is
		// found; otherwise the method does nothing.
		GameObject cle = GameObject.Find("3D/vehicule/cle");
		if (cle != null)
		{
			Highlighter hg = cle.GetComponent<Highlighter>();
			hg.FlashingOff();
		}
	}
}
