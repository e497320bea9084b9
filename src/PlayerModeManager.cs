/// <summary>
/// Holds the current player mode. ActionChangeMode finds SetMode by name and makes it generic.
/// </summary>
public static class PlayerModeManager
{
    public static PlayerMode currentMode { get; private set; }

    public static void SetMode<T>() where T : PlayerMode, new()
    {
        currentMode = new T();
        currentMode.Apply(CharacterManager.Instance.PlayerCharacter);
    }
}
