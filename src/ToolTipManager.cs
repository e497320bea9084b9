/*
 * Scene singleton that keeps a tooltip panel under the mouse; callers set its text and show or
 * hide it.
 */
using UnityEngine;

public class ToolTipManager : MonoBehaviour
{

	public TooltipPanel toolTipPanel;

	static private ToolTipManager _instance;

	#region C# Prop
	public static ToolTipManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<ToolTipManager>();
			}

			return _instance;
		}
	}
    #endregion

    void Awake()
	{
		// The tooltip starts empty and hidden.
		toolTipPanel.toolTip.text = string.Empty;
		toolTipPanel.Init();

		Display(false);
	}

	void LateUpdate()
	{
		// LateUpdate moves the panel after other scripts have updated in this frame.
		transform.position = Input.mousePosition;
	}

	public void SetTooltip(string value)
	{
		toolTipPanel.toolTip.text = value;
	}

	public void Display(bool state)
	{
		toolTipPanel.gameObject.SetActive(state);
	}
}
