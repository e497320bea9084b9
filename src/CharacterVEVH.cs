using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The training avatar, which can show the objects it takes in hand.
/// </summary>
public class CharacterVEVH : Character
{
    /// <summary>
    /// Objects carried by the avatar, shown by name.
    /// </summary>
    public List<GameObject> m_avatarObjects;

    public void Show(string objectName)
    {
        foreach (GameObject avatarObject in m_avatarObjects)
        {
            if (avatarObject.name == objectName)
            {
                avatarObject.SetActive(true);
            }
        }
    }
}
