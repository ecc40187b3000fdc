namespace Taltatia.GGJ2020
{
    public enum SpawnPointType
    {
        Front,
        Middle,
        Rear
    }
}
