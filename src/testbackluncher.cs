/*
 * Its public method switches the game manager to the LuncherState state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class testbackluncher : MonoBehaviour {

    public void backluncher()
    {
        GameManager.Instance.SetState<LuncherState>();
    }

    
}
