/*
 * A violation found by a rule: its message and tooltip, its source range, the rule type it breaks,
 * whether it can be corrected automatically, and the smart tag actions offered over a tracking
 * span.
 */
using System.Collections.ObjectModel;

using CodeStyleEnforcer.Attributes;

using DevExpress.CodeRush.StructuralParser;

using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    public interface ICodeRuleViolation
    {
        string Description { get; set; }

        string Tooltip { get; }

        SourceRange Range { get; set; }

        Rules RuleType { get; }

        bool IsAutoCorrectionSupported { get; }

        ReadOnlyCollection<ISmartTagAction> GetSmartTagActions(ITrackingSpan trackingSpan);
    }
}
