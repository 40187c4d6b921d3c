/*
 * Sets up the name rules page: after the base page's read-only code type column it adds prefix,
 * suffix, case and three allowed-character columns, and it supplies a NameRuleOptionsViewModel
 * when the base page loads its data.
 */
using System.Windows.Forms;

using Jalmera.Galritix.CodeStyleEnforcer.Common.Options.ViewModels;


namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    /// <summary>
    /// The name rules page: prefix, suffix, case and the characters allowed.
    /// </summary>
    public class NameOptions : RuleOptionsPage<NameRuleData>
    {
        public NameOptions()
        {
            AddColumn(new DataGridViewTextBoxColumn(), "Prefix", "Prefix");
            AddColumn(new DataGridViewTextBoxColumn(), "Suffix", "Suffix");
            // The case column is a combo box that offers every IdentifierCase value.
            AddEnumColumn("Case", "Case", typeof(IdentifierCase));
            AddCheckBoxColumn("AllowDigits", "Digits");
            AddCheckBoxColumn("AllowUnderscore", "Underscore");
            AddCheckBoxColumn("AllowAccentedChars", "Accented");
        }

        public RulesData<NameRuleData> NameRulesData
        {
            get { return RulesData; }
            set { RulesData = value; }
        }

        protected override RuleOptionsViewModel<NameRuleData> CreateViewModel(RulesData<NameRuleData> rulesData)
        {
            return new NameRuleOptionsViewModel(rulesData);
        }
    }
}
