namespace Taltatia.GGJ2020
{
    /// <summary>
    /// How typed input compares with an interaction's sequence.
    /// </summary>
    public enum MatchCondition
    {
        NoMatch,
        Match,
        MatchAndExecuted
    }
}
