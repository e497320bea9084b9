using UnityEngine;

/// <summary>
/// Creates the player's avatar and keeps it.
/// </summary>
public class CharacterManager : MonoBehaviour
{
    private static CharacterManager _instance;
    public static CharacterManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CharacterManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// The avatar prefab; it carries a Character and the player controllers.
    /// </summary>
    public GameObject playerPrefab;

    public Character PlayerCharacter { get; private set; }

    public void CreatePlayerCharacter<TMode>(Vector3 position, Quaternion rotation) where TMode : PlayerMode, new()
    {
        GameObject player = Instantiate(playerPrefab, position, rotation);
        PlayerCharacter = player.GetComponent<Character>();
        PlayerModeManager.SetMode<TMode>();
    }
}
