namespace Taltatia.GGJ2020
{
    public enum SpawningSide
    {
        Left,
        Right
    }
}
