/*
 * Base window whose Show and Hide record the open or closed state; subclasses check it before
 * toggling.
 */
using UnityEngine;

public abstract class UIWindow : MonoBehaviour
{ 
	[HideInInspector]
	public WindowState windowState;

	public virtual void Show()
	{
		windowState = WindowState.Open;
	}

	public virtual void Hide()
	{
		windowState = WindowState.Close;
	}

	/// <summary>
	/// Open comes first, so it is the value of a windowState that was never set.
	/// </summary>
	public enum WindowState
	{
		Open,Close
	}
}
