namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Options.ViewModels
{
    /// <summary>
    /// One page of rule options. Covariant, so a list of IRuleOptionsViewModel&lt;RuleData&gt; holds
    /// the pages of every rule data type.
    /// </summary>
    public interface IRuleOptionsViewModel<out T> where T : RuleData
    {
        string Title { get; }

        void Save();

        void LoadDefaults();

        string ChangeGlobalRuleFileLocation(string newGlobalFolderPath);
    }
}
