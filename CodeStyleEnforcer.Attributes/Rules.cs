namespace CodeStyleEnforcer.Attributes
{
    /// <summary>
    /// Defines the rules for code style enforcement.
    /// </summary>
    public enum Rules
    {
        /// <summary>
        /// Defines implementation rules.
        /// </summary>
        Implementation,
        /// <summary>
        /// Defines naming rules.
        /// </summary>
        Name,
        /// <summary>
        /// Defines visibility rules.
        /// </summary>
        Visibility,
    }
}
