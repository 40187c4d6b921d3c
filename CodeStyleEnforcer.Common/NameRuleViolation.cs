/*
 * Describes a failed name check. It keeps the four per-check results and the NameRule that failed,
 * builds a multi-line message from the failed checks, and offers rename actions to a corrected
 * name. The message and the corrected name are computed only when requested, so they reflect the
 * rule's Prefix, Suffix and other settings at that moment. GetValidName passes the element's name,
 * trimmed of any interface qualifier, to the rule's CreateValidName.
 */
using System;
using System.Collections.Generic;

using System.Collections.ObjectModel;

using DevExpress.CodeRush.StructuralParser;

using CodeStyleEnforcer.Attributes;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;

using Jalmera.Galritix.CodeStyleEnforcer.Common.SmartTags;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    public class NameRuleViolation : CodeStyleViolation
    {
        /// <summary>
        /// Set from the constructor and writable later; AllIsOK is true only when all four are
        /// true.
        /// </summary>
        private bool m_IsPrefixOK;
        private bool m_IsSuffixOK;
        private bool m_IsCaseOK;
        private bool m_IsIllegalCharactersOK;

        private NameRule m_ViolatedNameRule;
        private LanguageElement m_LanguageElement;

        public NameRuleViolation(SourceRange range, Rules ruleType, NameRule violatedNameRule, LanguageElement languageElement,
            bool isPrefixOK, bool isSuffixOK, bool isCaseOK, bool isIllegalCharactersOK)
            : base(range, ruleType)
        {
            m_ViolatedNameRule = violatedNameRule;
            m_LanguageElement = languageElement;

            m_IsPrefixOK = isPrefixOK;
            m_IsSuffixOK = isSuffixOK;
            m_IsCaseOK = isCaseOK;
            m_IsIllegalCharactersOK = isIllegalCharactersOK;
        }

        public bool PrefixIsOK
        {
            get
            {
                return m_IsPrefixOK;
            }
            set
            {
                m_IsPrefixOK = value;
            }
        }

        public bool SuffixIsOK
        {
            get
            {
                return m_IsSuffixOK;
            }
            set
            {
                m_IsSuffixOK = value;
            }
        }

        public bool CaseIsOK
        {
            get
            {
                return m_IsCaseOK;
            }
            set
            {
                m_IsCaseOK = value;
            }
        }

        public bool IllegalCharactersIsOK
        {
            get
            {
                return m_IsIllegalCharactersOK;
            }
            set
            {
                m_IsIllegalCharactersOK = value;
            }
        }

        public bool AllIsOK
        {
            get
            {
                return PrefixIsOK && SuffixIsOK && CaseIsOK && IllegalCharactersIsOK;
            }
        }

        protected override string Description
        {
            get
            {
                string description = String.Empty;

                if (!PrefixIsOK)
                {
                    // When no prefix is configured, a failed prefix check means the name carried a
                    // "_" or "m_" prefix, which is why the message says a prefix is not allowed.
                    if (String.IsNullOrEmpty(m_ViolatedNameRule.Prefix))
                    {
                        description = AppendOnNewline(description, "Prefix is not allowed.");
                    }
                    else
                    {
                        description = AppendOnNewline(description, String.Format("Prefix is wrong, should be '{0}'.", m_ViolatedNameRule.Prefix));
                    }
                }

                if (!SuffixIsOK)
                {
                    if (String.IsNullOrEmpty(m_ViolatedNameRule.Suffix))
                    {
                        description = AppendOnNewline(description, "Suffix is not allowed.");
                    }
                    else
                    {
                        description = AppendOnNewline(description, String.Format("Suffix is wrong, should be '{0}'.", m_ViolatedNameRule.Suffix));
                    }
                }

                if (!CaseIsOK)
                {
                    description = AppendOnNewline(description, "Case is wrong.");
                }

                if (!IllegalCharactersIsOK)
                {
                    description = AppendOnNewline(description, "Name contains illegal characters.");
                }

                // If no flag is false, the rule's own ViolationDescription is used instead.
                if (String.IsNullOrEmpty(description))
                    description = ((ICodeRule)m_ViolatedNameRule).ViolationDescription;

                return description;
            }

            set
            {
                // The setter passes the value to the base class, while the getter above always
                // builds its text from the flags.
                base.Description = value;
            }
        }

        private string AppendOnNewline(string source, string text)
        {
            // This keeps the first message free of a leading newline.
            if (String.IsNullOrEmpty(source))
                return text;

            return String.Format("{0}{1}{2}", source, Environment.NewLine, text);
        }

        protected override string Tooltip
        {
            get
            {
                return String.Format("Code Style Enforcer: {0}{1}Use SmartTag to fix.", Description, Environment.NewLine);
            }
        }

        protected override bool IsAutoCorrectionSupported
        {
            get
            {
                return true;
            }
        }

        protected override ReadOnlyCollection<ISmartTagAction> GetSmartTagActions(ITrackingSpan trackingSpan)
        {
            List<ISmartTagAction> actions = new List<ISmartTagAction>();

            // The corrected name is computed once and shared by both actions.
            string validName = GetValidName();

            actions.Add(new RenameSmartTagAction(trackingSpan, validName));

            // The plain rename is always offered, and the preview rename is added for every
            // element whose code type is not Variable.
            if (VisualStudioRefactorIsAvailable)
                actions.Add(new RenameWithPreviewSmartTagAction(trackingSpan, validName));

            return actions.AsReadOnly();
        }

        private bool VisualStudioRefactorIsAvailable
        {
            get
            {
                return !(CodeTypeFactory.GetCodeType(m_LanguageElement) == CodeTypes.Variable);
            }
        }

        private string GetValidName()
        {
            // The corrected name is computed from the name the check saw, so an explicit member's
            // interface qualifier is trimmed off here too.
            string name = m_LanguageElement.Name;
            Member member = m_LanguageElement as Member;
            if (member != null && member.IsExplicitInterfaceMember)
                name = MemberComparer.TrimInterfaceFromName(name);

            return m_ViolatedNameRule.CreateValidName(name);
        }

        private static readonly log4net.ILog m_Log = log4net.LogManager.GetLogger(typeof(NameRuleViolation));
    }
}
