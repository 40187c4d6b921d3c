using Jalmera.Galritix.CodeStyleEnforcer.Common.Options.ViewModels;


namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    /// <summary>
    /// The visibility rules page. Its rows are the VisibilityViewModel rows of the options view
    /// model, which turn the allowed visibility flags into one checkbox each.
    /// </summary>
    public class VisibilityOptions : RuleOptionsPage<VisibilityRuleData>
    {
        public VisibilityOptions()
        {
            AddCheckBoxColumn("Public", "Public");
            AddCheckBoxColumn("Internal", "Internal");
            AddCheckBoxColumn("ProtectedInternal", "Protected Internal");
            AddCheckBoxColumn("Protected", "Protected");
            AddCheckBoxColumn("Private", "Private");
            AddCheckBoxColumn("IsExplicitRequired", "Explicit");
        }

        public RulesData<VisibilityRuleData> VisibilityRulesData
        {
            get { return RulesData; }
            set { RulesData = value; }
        }

        protected override object Rows
        {
            get { return ((VisibilityRuleOptionsViewModel)ViewModel).VisibilityViewModels; }
        }

        protected override RuleOptionsViewModel<VisibilityRuleData> CreateViewModel(RulesData<VisibilityRuleData> rulesData)
        {
            return new VisibilityRuleOptionsViewModel(rulesData);
        }
    }
}
