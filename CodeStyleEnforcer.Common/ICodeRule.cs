using DevExpress.CodeRush.StructuralParser;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    /// <summary>
    /// A rule checks one element and gives its violation, or null when the element complies.
    /// </summary>
    public interface ICodeRule
    {
        ICodeRuleViolation ApplyRule(LanguageElement languageElement);

        string ViolationDescription { get; set; }
    }

    public interface INameRule
    {
        string NameRuleRegex { get; set; }
    }
}
