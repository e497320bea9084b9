/*
 * Copies the rect height into the preferred width every frame until layout gives a nonzero height,
 * then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]

public class UIPreferedSizeToHeight : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		GetComponent<LayoutElement>().preferredWidth = GetComponent<RectTransform>().rect.height;
		if (GetComponent<RectTransform>().rect.height != 0) {
			Destroy(this);
		}
	}
}
