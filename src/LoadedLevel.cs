/// <summary>
/// The level chosen in the level selector, kept across scene loads.
/// </summary>
public static class LoadedLevel
{
    public static int id;
}
