using UnityEngine;

/// <summary>
/// Finds the spawn points placed under it.
/// </summary>
public class SpawnManager : MonoBehaviour
{
    private static SpawnManager _instance;
    public static SpawnManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SpawnManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// The spawn point with that id, or null.
    /// </summary>
    public SpawnPoint GetPoint(string id)
    {
        foreach (SpawnPoint point in GetComponentsInChildren<SpawnPoint>(true))
        {
            if (point.id == id)
            {
                return point;
            }
        }
        return null;
    }
}
