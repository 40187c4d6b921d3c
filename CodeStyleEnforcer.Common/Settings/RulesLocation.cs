namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Settings
{
    /// <summary>
    /// Where a solution's rule files live: linked from the global rules folder, or copied into the
    /// solution.
    /// </summary>
    public enum RulesLocation
    {
        Global,
        Local
    }
}
