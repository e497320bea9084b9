using UnityEngine;

/// <summary>
/// Holds the on-screen controls of the player.
/// </summary>
public class InputManager : MonoBehaviour
{
    private static InputManager _instance;
    public static InputManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InputManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// The on-screen joystick that moves the avatar.
    /// </summary>
    public GameObject characterJoystick;
}
