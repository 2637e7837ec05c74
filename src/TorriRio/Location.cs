namespace TorriRio
{
    /// <summary>
    /// Party locations whose coordinates DayNightCycle uses for the sun.
    /// </summary>
    public enum Location
    {
        Revision,
        Outline,
        Nova
    }
}
