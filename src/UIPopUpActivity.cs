/*
 * Uses the current m_status, not the first status; any status other than Valid shows the unvalid
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopUpActivity : MonoBehaviour {
	
	public Sprite UnvalidSprite;
	public Sprite ValidSprite;
	public Image StatusImg;
	public Text Name;
	
	public void Init(VEVHActivity _act){
		Name.text = _act.m_activityName;
		if (_act.m_status == VEVHActivity.Status.Valid) {
			StatusImg.sprite = ValidSprite;
		}else{
			StatusImg.sprite = UnvalidSprite;
		}
	}
}
