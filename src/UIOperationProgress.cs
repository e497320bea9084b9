/*
 * Shows a name and tints the optional status image by status. Passed, or any value not listed,
 * leaves the colour unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOperationProgress : MonoBehaviour {
	public Text Name;
	public Image StatusImg;
	public Color C_NonCommence;
	public Color C_Erreur;
	public Color C_Validé;

	public void InitUI(string _name, VEVHActivity.Status _status){
		Name.text = _name;
		if (StatusImg != null) {
			switch (_status)
			{
				case VEVHActivity.Status.NonCommencee :
					StatusImg.color = C_NonCommence;
					break;
				case VEVHActivity.Status.Erreur :
					StatusImg.color = C_Erreur;
					break;
				case VEVHActivity.Status.Valid :
					StatusImg.color = C_Validé;
					break;
			}
		}
	}
}
