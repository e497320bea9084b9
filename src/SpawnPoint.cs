using UnityEngine;

/// <summary>
/// A place where the player can be put, found by its id.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
    public string id;
}
