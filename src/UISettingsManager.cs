using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>
/// Classe permettant de gérer la fenêtre des réglages dans le jeu.
/// <see cref="UIWindow"/>
/// </summary>
public class UISettingsManager : UIWindow
{
    /// <summary>
    /// Mixer - réponsable du mixage des sons pour de multiples AudioSource.
    /// </summary>
    public AudioMixer GameAudioMixer;

    /// <summary>
    /// Text - Affichage de la version du jeu.
    /// </summary>
    public Text version;

    /// <summary>
    /// The panel that Hide and Show switch on and off. It can be a different object from the one
    /// holding this window.
    /// </summary>
    [SerializeField]
    private RectTransform UIPanelTransform;

    /// <summary>
    /// Toggle - Choix de rendu en plein écran ou non.
    /// </summary>
    public Toggle ScreenSizeChoice;

    /// <summary>
    /// Boolien - Vrai si le joueur souhaite le rendu en plein écran, faux sinon.
    /// </summary>
    bool m_fullScreenAsk;

    /// <summary>
    /// Awake appelé à la création de l'objet dans la scène, séquence d'initialisation.
    /// </summary>
    void Awake()
    {
        // Marking the window Open first lets the guard in Hide pass, so the panel really gets
        // deactivated at startup.
        windowState = WindowState.Open;

        GUIManager.Instance.AddWindow(this);
        Hide();

        version.text = "Version : " + Managers.version;


        // Syncs the toggle with the current screen mode. The toggle is optional here, but
        // SwitchFullScreen requires it.
        if(ScreenSizeChoice != null)
        {
            if (Screen.fullScreen)
            {
                ScreenSizeChoice.isOn = true;
            }
            else
            {
                ScreenSizeChoice.isOn = false;
            }
        }
    }

    /// <summary>
    /// Désactive le panneau et cache la fenêtre si elle n'est pas déjà fermée.
    /// <see cref="UIWindow"/>
    /// </summary>
    public override void Hide()
    {
        // The state guards stop a repeated Hide or Show from calling the base class a second time.
        if (windowState != WindowState.Close)
        {
            UIPanelTransform.gameObject.SetActive(false);
            base.Hide();
        }
    }

    /// <summary>
    /// Active le panneau et affiche la fenêtre si elle n'est pas déjà ouverte.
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
    /// Bascule l'affichage du menu.
    /// </summary>
    public void SwitchAffichage()
    {
        // Any state other than Close counts as shown, so this call hides it.
        if (windowState != WindowState.Close)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    /// <summary>
    /// Set la valeur du volume de la musique. Est appelé depuis l'objet "Slider" depuis l'interface unity.
    /// <see cref="Slider"/>
    /// </summary>
    /// <param name="_slid">Slider - l'objet qui contient la valeur</param>
    public void SetMusiqueSound(Slider _slid)
    {
        // The slider value is written unchanged to the exposed mixer parameter. The slider's range
        // must therefore be in that parameter's units, and the name must match the mixer exactly.
        GameAudioMixer.SetFloat("MusicVolume", _slid.value);
    }

    /// <summary>
    /// Set la valeur du volume d'ambiance. Est appelé depuis l'objet "Slider" depuis l'interface unity.
    /// <see cref="Slider"/>
    /// </summary>
    /// <param name="_slid">Slider - l'objet qui contient la valeur</param>
    public void SetAmbianceSound(Slider _slid)
    {
        GameAudioMixer.SetFloat("BruitsVolume", _slid.value);
    }

    /// <summary>
    /// Set la valeur du volume des effets sonores. Est appelé depuis l'objet "Slider" depuis l'interface unity.
    /// <see cref="Slider"/>
    /// </summary>
    /// <param name="_slid">Slider - l'objet qui contient la valeur</param>
    public void SetEffectsSound(Slider _slid)
    {
        GameAudioMixer.SetFloat("SfxVolume", _slid.value);
    }

    /// <summary>
    /// Fonction d'écoute du Toggle qui bascule ou non le plein écran.
    /// </summary>
    public void SwitchFullScreen()
    {
        Debug.Log("call");
        // Reads the toggle instead of flipping the mode, so repeated calls leave the same result.
        if (ScreenSizeChoice.isOn)
        {
            Screen.fullScreen = true;
        }
        else if (!ScreenSizeChoice.isOn)
        {
            Screen.fullScreen = false;
        }
    }
}
