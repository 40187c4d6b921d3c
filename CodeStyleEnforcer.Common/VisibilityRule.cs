/*
 * Checks members against a set of allowed visibilities held as flags in VisibilityRuleData.
 * ApplyRule maps the parser's member visibility to a Visibility flag and skips members it cannot
 * map. When the Explicit flag is allowed, it first reports a visibility that is not written;
 * otherwise it reports a visibility whose flag is missing from the allowed set. Each violation
 * sits on the member's name range, and its message is also left in ViolationDescription.
 */
using CodeStyleEnforcer.Attributes;

using DevExpress.CodeRush.StructuralParser;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    /// <summary>
    /// Checks that a member's visibility is one of the allowed ones and, when Explicit is allowed,
    /// that the visibility is written out.
    /// </summary>
    public class VisibilityRule : CodeRule
    {
        private VisibilityRuleData m_VisibilityRuleData;

        public VisibilityRule(VisibilityRuleData visibilityRuleData)
        {
            m_VisibilityRuleData = visibilityRuleData;
        }

        public Visibility AllowedVisibility
        {
            get
            {
                return m_VisibilityRuleData.AllowedVisibility;
            }
        }

        /// <summary>
        /// True when the member's declaration writes no visibility, so the language default applies.
        /// </summary>
        public static bool IsDefaultVisibility(Member member)
        {
            return !member.IsVisibilityDeclared;
        }

        protected override ICodeRuleViolation ApplyRule(LanguageElement languageElement)
        {
            if (IgnoreRuleCheck(Rules.Visibility, languageElement))
                return null;

            Member member = languageElement as Member;
            if (member == null)
                return null;

            // Members whose visibility cannot be chosen, such as interface members, are not checked.
            Visibility visibility = GetVisibility(member.Visibility);
            if (visibility == Visibility.None)
                return null;

            // Explicit is a flag in the allowed set, not a visibility; with it set, a member with
            // no written visibility gets only this message, even when its default is allowed.
            if ((AllowedVisibility & Visibility.Explicit) == Visibility.Explicit && IsDefaultVisibility(member))
            {
                ViolationDescription = "Visibility has to be written explicitly.";
                return new CodeStyleViolation(member.NameRange, Rules.Visibility, ViolationDescription);
            }

            // Example: with Public and Protected allowed, a member mapped to Internal gives zero
            // from the AND and is reported.
            if ((AllowedVisibility & visibility) == Visibility.None)
            {
                ViolationDescription = string.Format("Visibility {0} is not allowed.", visibility);
                return new CodeStyleViolation(member.NameRange, Rules.Visibility, ViolationDescription);
            }

            return null;
        }

        private static Visibility GetVisibility(MemberVisibility memberVisibility)
        {
            switch (memberVisibility)
            {
                case MemberVisibility.Public:
                // Published is treated as Public.
                case MemberVisibility.Published:
                    return Visibility.Public;

                case MemberVisibility.Internal:
                    return Visibility.Internal;

                case MemberVisibility.ProtectedInternal:
                    return Visibility.ProtectedInternal;

                case MemberVisibility.Protected:
                    return Visibility.Protected;

                case MemberVisibility.Private:
                    return Visibility.Private;
            }

            // Any other member visibility maps to None, which ApplyRule skips.
            return Visibility.None;
        }
    }

    public class VisibilityRuleData : RuleData
    {
        private Visibility m_AllowedVisibility;

        public VisibilityRuleData()
        {
            // A new rule data allows Visibility.All until a value is set.
            m_AllowedVisibility = Visibility.All;
        }

        public Visibility AllowedVisibility
        {
            get
            {
                return m_AllowedVisibility;
            }
            set
            {
                m_AllowedVisibility = value;
            }
        }
    }
}
