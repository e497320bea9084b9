/*
 * Registers the Camera on this object with the shared CameraManager during Awake.
 */
using UnityEngine;

public class AddToCameraManager : MonoBehaviour {

    void Awake()
    {
        CameraManager.Instance.AddCamera(GetComponent<Camera>());
    }
}
