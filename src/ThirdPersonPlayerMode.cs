/// <summary>
/// The avatar seen from behind: the third-person controller moves it and the third-person camera
/// follows it.
/// </summary>
public class ThirdPersonPlayerMode : PlayerMode
{
    public override void Apply(Character character)
    {
        ThirdPersonPlayerCharacterController controller = character.GetController<ThirdPersonPlayerCharacterController>();
        controller.gameObject.SetActive(true);
        character.playerController = controller;
        CameraManager.Instance.SelectCamera<ThirdPersonPlayerCamera>();
    }
}
