using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Classe permettant de gérer l'affichage de l'overlay lors d'une caméra imposée.
/// <para>Ne prends pas en compte les caméra diégétique.</para>
/// </summary>
public class UISpecificCamera : UIWindow
{
    private RectTransform UIPanelTransform;

    void Awake()
    {
        // The panel is this object itself, so Hide deactivates the whole overlay GameObject.
        UIPanelTransform = GetComponent<RectTransform>();

        GUIManager.Instance.AddWindow(this);
        Hide();

    }

    /// <summary>
    /// Désactive les images de l'overlay et cache la fenêtre.
    /// <see cref="UIWindow"/>
    /// </summary>
    public override void Hide()
    {
        // Runs without a state check, unlike Show. The first call from Awake hides the overlay
        // whatever its initial state.
        UIPanelTransform.gameObject.SetActive(false);
        base.Hide();
    }

    /// <summary>
    /// Active les images de l'overlay et affiche la fenêtre.
    /// <see cref="UIWindow"/>
    /// </summary>
    public override void Show()
    {
        if (windowState != WindowState.Open)
        {
            UIPanelTransform.gameObject.SetActive(true);
            base.Show();
        }
    }

    /// <summary>
    /// Permet de fermer la caméra imposé. 
    /// <para>Cache la fenêtre,
    /// désactive toutes les caméra crée,
    /// sélection la 3ème personne,
    /// donne le contrôle au joueur.
    /// </para>
    /// </summary>
    public void EndCameraView()
    {
        Hide();
        // Every camera is disabled before the third-person camera is selected. Control goes back
        // to the player only after the view has switched.
        CameraManager.Instance.DisableAllCamera();
        CameraManager.Instance.SelectCamera<ThirdPersonPlayerCamera>();
        CharacterManager.Instance.PlayerCharacter.playerController.canMove = true;
    }
}
