/*
 * Non-generic, serializable UnityEvent<string> subclass; ActionCYRAVIK.closePopup is created as
 * one.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class MyStringEvent : UnityEvent<string>
{
}
