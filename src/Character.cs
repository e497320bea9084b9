using UnityEngine;

/// <summary>
/// The avatar: its body and the controller that the current player mode gives it.
/// </summary>
public class Character : MonoBehaviour
{
    public PersonCharacter personCharacter;

    [HideInInspector]
    public PlayerCharacterController playerController;

    /// <summary>
    /// The controller of that type on the avatar, active or not.
    /// </summary>
    public T GetController<T>() where T : PlayerCharacterController
    {
        return GetComponentInChildren<T>(true);
    }
}
