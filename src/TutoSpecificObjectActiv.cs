/*
 * Tutorial helpers that show two arrow objects in turn, hide a marker object and teleport the
 * player to a spawn point found by id. Both arrows start hidden, and showing the second one hides
 * the first.
 */
using UnityEngine;

public class TutoSpecificObjectActiv : MonoBehaviour
{
    public GameObject Fleche1;
    public GameObject Fleche2;

    public GameObject balisage;

    void Awake()
    {
        Fleche1.SetActive(false);
        Fleche2.SetActive(false);
    }

    public void AfficheFleche1()
    {
        Fleche1.SetActive(true);
    }

    public void AfficheFleche2()
    {
        Fleche1.SetActive(false);
        Fleche2.SetActive(true);
    }

    public void HideAllFleche()
    {
        Fleche1.SetActive(false);
        Fleche2.SetActive(false);
    }

    public void HideBalisage()
    {
        balisage.SetActive(false);
    }

    public void TeleportPlayer(string id)
    {
        // The position and rotation are taken from the spawn point returned for this id.
        SpawnPoint sp = SpawnManager.Instance.GetPoint(id);
        CharacterManager.Instance.PlayerCharacter.playerController.TeleportTo(sp.transform.position, sp.transform.rotation);
        // After the teleport, the third-person camera's horizontal auto-return is switched on with
        // a value of 2.0.
        CameraManager.Instance.GetPlayerCamera<ThirdPersonPlayerCamera>().SetHorizontalAutoReturn(true, 2.0f);
    }
}
