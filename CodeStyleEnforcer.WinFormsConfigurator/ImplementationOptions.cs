/*
 * Sets up the implementation rule page: one enum column for the interface implementation setting,
 * its rules data exposed under a specific name, and a view model built for the implementation
 * rules.
 */
using Jalmera.Galritix.CodeStyleEnforcer.Common.Options.ViewModels;


namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    /// <summary>
    /// The implementation rules page: any, explicit or implicit interface implementation.
    /// </summary>
    public class ImplementationOptions : RuleOptionsPage<ImplementationRuleData>
    {
        public ImplementationOptions()
        {
            AddEnumColumn("InterfaceImplementation", "Interface Implementation", typeof(InterfaceImplementation));
        }

        public RulesData<ImplementationRuleData> ImplementationRulesData
        {
            get { return RulesData; }
            // Passes through to the base page's RulesData.
            set { RulesData = value; }
        }

        /// <summary>
        /// Supplies the page's view model as an ImplementationRuleOptionsViewModel over the given
        /// rules data.
        /// </summary>
        protected override RuleOptionsViewModel<ImplementationRuleData> CreateViewModel(RulesData<ImplementationRuleData> rulesData)
        {
            return new ImplementationRuleOptionsViewModel(rulesData);
        }
    }
}
