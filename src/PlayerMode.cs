/// <summary>
/// A way of playing the avatar: the controller and camera it gets, and how near it must be to use
/// an object.
/// </summary>
public abstract class PlayerMode
{
    public float DistanceToInteractObject = 3f;

    /// <summary>
    /// Gives the character its controller and camera.
    /// </summary>
    public abstract void Apply(Character character);
}
