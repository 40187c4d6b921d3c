/*
 * Checks identifier names against a configurable prefix, suffix, case and set of allowed
 * characters, and builds a corrected name for a name that fails. ApplyRule runs all four checks on
 * the element's name, with any explicit interface qualifier trimmed, and returns a
 * NameRuleViolation that carries each result separately. The checks and CreateValidName share
 * GetNameWithoutPrefix, so the case and character rules apply only to the part after the prefix.
 * All settings live in a NameRuleData object, which the rule's properties read and write directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Text.RegularExpressions;
using System.Xml.Serialization;

using DevExpress.CodeRush.StructuralParser;

using CodeStyleEnforcer.Attributes;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    public class NameRule : CodeRule, INameRule, ICodeRule
    {
        #region Constants
        /// <summary>
        /// These patterns are also spliced into the alternation built by IllegalCharsRegEx;
        /// ValidateIdentifierChars uses the underscore constant as a plain string in Contains.
        /// </summary>
        private const string DigitRegexPattern = "[0-9]";
        private const string UnderScoreRegexPattern = "_";
        private const string AccentedRegexPattern = "[À-Ö]|[Ø-ö]|[ø-ə]";
        #endregion

        #region Fields
        private static readonly Regex m_PascalCaseRegEx;
        private static readonly Regex m_CamelCaseRegEx;

        private static readonly Regex m_DigitRegex;
        private static readonly Regex m_AccentedRegex;

        /// <summary>
        /// Set only through NameRuleRegex, whose getter returns the pattern text.
        /// </summary>
        private Regex m_NameRuleRegex;

        private NameRuleData m_NameRuleData;
        #endregion

        #region Constructors
        static NameRule()
        {
            m_PascalCaseRegEx = new Regex(@"^[A-Z][a-zA-Z]*$");
            m_CamelCaseRegEx = new Regex(@"^[a-z][a-z][a-zA-Z]*$");

            m_DigitRegex = new Regex(DigitRegexPattern, RegexOptions.Compiled);
            m_AccentedRegex = new Regex(AccentedRegexPattern, RegexOptions.Compiled);
        }

        public NameRule()
        {
            // Starts from NameRuleData defaults: empty prefix, Pascal case, digits and underscores
            // disallowed and accented letters allowed.
            m_NameRuleData = new NameRuleData();
        }

        public NameRule(NameRuleData nameRuleData)
        {
            // Kept by reference, so the property setters below change the caller's data object.
            m_NameRuleData = nameRuleData;
        }
        #endregion

        #region Properties
        protected virtual string NameRuleRegex
        {
            get
            {
                return m_NameRuleRegex.ToString();
            }
            set
            {
                // The pattern is parsed when it is assigned, so an invalid pattern throws here
                // rather than on use.
                m_NameRuleRegex = new Regex(value);
            }
        }
        #endregion

        #region Apply rule methods
        protected override ICodeRuleViolation ApplyRule(LanguageElement languageElement)
        {
            if (IgnoreRuleCheck(Rules.Name, languageElement))
                return null;

            string name = languageElement.Name;

            Member member = languageElement as Member;
            if (member != null)
            {
                // An explicit member's name carries its interface qualifier, which is trimmed so
                // that only the member's own name is checked.
                if (member.IsExplicitInterfaceMember)
                {
                    name = MemberComparer.TrimInterfaceFromName(name);
                }
            }

            if (String.IsNullOrEmpty(name))
                return null;

            // All four checks run without stopping at the first failure, so the violation can
            // report every failed part.
            bool prefixIsOK = CheckPrefix(name);
            bool suffixIsOK = CheckSuffix(name);
            bool caseIsOK = CheckCase(name);
            bool illegalCharactersIsOK = CheckIllegalCharacters(name);

            if (!prefixIsOK || !suffixIsOK || !caseIsOK || !illegalCharactersIsOK)
                return new NameRuleViolation(languageElement.NameRange, Rules.Name, this, languageElement, prefixIsOK, suffixIsOK, caseIsOK, illegalCharactersIsOK);

            return null;
        }
        #endregion

        #region Name rule methods
        public string Prefix
        {
            get
            {
                return m_NameRuleData.Prefix;
            }
            set
            {
                m_NameRuleData.Prefix = value;
            }
        }

        public string Suffix
        {
            get
            {
                return m_NameRuleData.Suffix;
            }
            set
            {
                m_NameRuleData.Suffix = value;
            }
        }

        public IdentifierCase Case
        {
            get
            {
                return m_NameRuleData.Case;
            }
            set
            {
                m_NameRuleData.Case = value;
            }
        }

        public bool AllowDigits
        {
            get
            {
                return m_NameRuleData.AllowDigits;
            }
            set
            {
                m_NameRuleData.AllowDigits = value;
            }
        }

        public bool AllowUnderscore
        {
            get
            {
                return m_NameRuleData.AllowUnderscore;
            }
            set
            {
                m_NameRuleData.AllowUnderscore = value;
            }
        }


        public bool AllowAccentedChars
        {
            get
            {
                return m_NameRuleData.AllowAccentedChars;
            }
            set
            {
                m_NameRuleData.AllowAccentedChars = value;
            }
        }

        private bool ValidateIdentifierChars(string identifier)
        {
            // A category is rejected only when its Allow flag is off.
            if (!AllowDigits && m_DigitRegex.IsMatch(identifier))
                return false;

            if (!AllowUnderscore && identifier.Contains(UnderScoreRegexPattern))
                return false;

            if (!AllowAccentedChars && m_AccentedRegex.IsMatch(identifier))
                return false;

            return true;
        }

        private string IllegalCharsRegEx()
        {
            // The result always begins with the "/" alternative, and each disallowed category adds
            // "|" and its pattern; with the defaults this yields "/|[0-9]|_".
            string illegalCharsRegEx = "/";
            if (!AllowDigits)
                illegalCharsRegEx += "|" + DigitRegexPattern;

            if (!AllowUnderscore)
                illegalCharsRegEx += "|" + UnderScoreRegexPattern;

            if (!AllowAccentedChars)
                illegalCharsRegEx += "|" + AccentedRegexPattern;

            return illegalCharsRegEx;
        }

        public bool CheckPrefix(string name)
        {
            // With no prefix configured, a leading "_" or "m_" counts as a prefix error, so
            // "m_count" fails; otherwise the name must start with Prefix exactly.
            if (String.IsNullOrEmpty(Prefix))
            {
                bool illegalFieldPrefix = name.StartsWith("_") || name.StartsWith("m_");
                return !illegalFieldPrefix;
            }

            return name.StartsWith(Prefix);
        }

        public bool CheckSuffix(string name)
        {
            // A null or empty suffix accepts any ending.
            if (String.IsNullOrEmpty(Suffix))
                return true;

            return name.EndsWith(Suffix);
        }

        private IdentifierCase GetActualCase(string name)
        {
            string nameWithoutPrefix = GetNameWithoutPrefix(name);

            // A name that is only its prefix has no case to check, so it passes under either case
            // setting and ChangeCase never runs on it.
            if (nameWithoutPrefix == String.Empty)
                return Case;

            // Only the first character after the prefix decides the case: "Count" is Pascal, while
            // "count" and "1count" are Camel because digits are not upper case.
            bool isUpper = Char.IsUpper(nameWithoutPrefix[0]);
            if (isUpper)
                return IdentifierCase.Pascal;

            return IdentifierCase.Camel;
        }

        public bool CheckCase(string name)
        {
            return Case == GetActualCase(name);
        }

        private string GetNameWithoutPrefix(string name)
        {
            // Strips from the start either at most one character followed by an underscore or the
            // configured Prefix; with an empty Prefix, both "m_count" and "_count" become "count".
            string prefixPattern = String.Format(@"^(.?_|{0})", Prefix);
            return Regex.Replace(name, prefixPattern, string.Empty);
        }

        public bool CheckIllegalCharacters(string name)
        {
            // Characters are checked after the prefix is stripped, so a prefix such as "m_" does
            // not trip the underscore rule.
            string nameWithoutPrefix = GetNameWithoutPrefix(name);
            return ValidateIdentifierChars(nameWithoutPrefix);
        }

        private Regex GetCaseRegEx(IdentifierCase identifierCase)
        {
            switch (identifierCase)
            {
                case IdentifierCase.Pascal:
                    return m_PascalCaseRegEx;

                case IdentifierCase.Camel:
                    return m_CamelCaseRegEx;
            }

            return null;
        }

        public string CreateValidName(string currentName)
        {
            string newName = currentName;

            // The steps run in order so that each check sees the earlier fixes. For example, with
            // Prefix "m_" and the other settings at their defaults, "count_1" first becomes
            // "m_count_1" and passes the null Suffix. Removing the digit and underscore after the
            // prefix gives "m_count", and the Camel case is then flipped to "m_Count".
            if (!CheckPrefix(newName))
                newName = Prefix + GetNameWithoutPrefix(newName);

            if (!CheckSuffix(newName))
                newName += Suffix;

            if (!CheckIllegalCharacters(newName))
            {
                Regex illegalCharsRegEx = new Regex(IllegalCharsRegEx());
                // Removal starts at index Prefix.Length, so characters of the prefix itself, such
                // as its underscore, are kept.
                newName = illegalCharsRegEx.Replace(newName, "", -1, Prefix.Length);
            }

            if (!CheckCase(newName))
                newName = ChangeCase(newName);

            return newName;
        }

        private string ChangeCase(string newName)
        {
            // A name that is only the prefix never gets here, as CheckCase passes it.
            bool isUpper = char.IsUpper(newName[Prefix.Length]);

            // The single character right after the prefix is swapped to the opposite case, which
            // turns Camel into Pascal or Pascal into Camel.
            string changedCase = newName.Substring(Prefix.Length, 1);
            if (isUpper)
                changedCase = changedCase.ToLower();
            else
                changedCase = changedCase.ToUpper();

            newName = newName.Remove(Prefix.Length, 1);
            newName = newName.Insert(Prefix.Length, changedCase);

            return newName;
        }

        #endregion

        #region Interface Members
        /// <summary>
        /// Forwards to the protected virtual property, so an override in a subclass also applies
        /// when the rule is used through INameRule.
        /// </summary>
        string INameRule.NameRuleRegex
        {
            get
            {
                return NameRuleRegex;
            }
            set
            {
                NameRuleRegex = value;
            }
        }
        #endregion
    }

    public class NameRuleData : RuleData
    {
        private IdentifierCase m_Case;
        private string m_Prefix;
        private string m_Suffix;
        private bool m_AllowDigits;
        private bool m_AllowUnderscore;
        private bool m_AllowAccentedChars;

        public NameRuleData()
        {
            // Suffix is left null, which CheckSuffix treats like an empty suffix.
            m_Prefix = String.Empty;
            m_Case = IdentifierCase.Pascal;
            m_AllowDigits = false;
            m_AllowUnderscore = false;
            m_AllowAccentedChars = true;
        }

        public string Prefix
        {
            get
            {
                return m_Prefix;
            }
            set
            {
                m_Prefix = value;
            }
        }

        public string Suffix
        {
            get
            {
                return m_Suffix;
            }
            set
            {
                m_Suffix = value;
            }
        }

        public IdentifierCase Case
        {
            get
            {
                return m_Case;
            }
            set
            {
                m_Case = value;
            }
        }

        public bool AllowDigits
        {
            get
            {
                return m_AllowDigits;
            }
            set
            {
                m_AllowDigits = value;
            }
        }

        public bool AllowUnderscore
        {
            get
            {
                return m_AllowUnderscore;
            }
            set
            {
                m_AllowUnderscore = value;
            }
        }

        /// <summary>
        /// Serialized under the element name AllowAccentedCharacters instead of the property name.
        /// </summary>
        [XmlElement("AllowAccentedCharacters")]
        public bool AllowAccentedChars
        {
            get
            {
                return m_AllowAccentedChars;
            }
            set
            {
                m_AllowAccentedChars = value;
            }
        }
    }
}
