using System.Windows.Forms;

using Jalmera.Galritix.CodeStyleEnforcer.Common.Options.ViewModels;


namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    /// <summary>
    /// The visibility rules page. Its rows are the VisibilityViewModel rows of the options view
    /// model, which turn the allowed visibility flags into one checkbox each.
    /// </summary>
    public class VisibilityOptions : UserControl, IOptions
    {
        private DataGridView m_RulesGrid;
        private BindingSource m_RulesSource;
        private VisibilityRuleOptionsViewModel m_ViewModel;

        public VisibilityOptions()
        {
            m_RulesSource = new BindingSource();

            m_RulesGrid = new DataGridView();
            m_RulesGrid.Name = "m_RulesGrid";
            m_RulesGrid.Dock = DockStyle.Fill;
            m_RulesGrid.AutoGenerateColumns = false;
            m_RulesGrid.AllowUserToAddRows = false;
            m_RulesGrid.AllowUserToDeleteRows = false;
            m_RulesGrid.RowHeadersVisible = false;
            m_RulesGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

            DataGridViewTextBoxColumn codeTypeColumn = new DataGridViewTextBoxColumn();
            codeTypeColumn.Name = "CodeType";
            codeTypeColumn.DataPropertyName = "CodeType";
            codeTypeColumn.HeaderText = "Code Type";
            codeTypeColumn.ReadOnly = true;
            codeTypeColumn.FillWeight = 200;
            m_RulesGrid.Columns.Add(codeTypeColumn);

            m_RulesGrid.Columns.Add(CreateCheckBoxColumn("Public", "Public"));
            m_RulesGrid.Columns.Add(CreateCheckBoxColumn("Internal", "Internal"));
            m_RulesGrid.Columns.Add(CreateCheckBoxColumn("ProtectedInternal", "Protected Internal"));
            m_RulesGrid.Columns.Add(CreateCheckBoxColumn("Protected", "Protected"));
            m_RulesGrid.Columns.Add(CreateCheckBoxColumn("Private", "Private"));
            m_RulesGrid.Columns.Add(CreateCheckBoxColumn("IsExplicitRequired", "Explicit"));

            m_RulesGrid.DataSource = m_RulesSource;
            Controls.Add(m_RulesGrid);
        }

        public RulesData<VisibilityRuleData> VisibilityRulesData { get; set; }

        public Control Control
        {
            get
            {
                return this;
            }
        }

        public void LoadData()
        {
            // A new view model builds its rows from the data as it is now.
            m_ViewModel = new VisibilityRuleOptionsViewModel(VisibilityRulesData);
            ShowRules();
        }

        public void SaveData()
        {
            m_RulesGrid.EndEdit();
            // Writes the rows back to the rules data and saves the file.
            ((IRuleOptionsViewModel<VisibilityRuleData>)m_ViewModel).Save();
        }

        public void LoadDefaultData()
        {
            // Refills the same row collection from the shipped rules.
            ((IRuleOptionsViewModel<VisibilityRuleData>)m_ViewModel).LoadDefaults();
            ShowRules();
        }

        private void ShowRules()
        {
            m_RulesSource.DataSource = m_ViewModel.VisibilityViewModels;
            m_RulesSource.ResetBindings(false);
        }

        private static DataGridViewCheckBoxColumn CreateCheckBoxColumn(string propertyName, string headerText)
        {
            DataGridViewCheckBoxColumn column = new DataGridViewCheckBoxColumn();
            column.Name = propertyName;
            column.DataPropertyName = propertyName;
            column.HeaderText = headerText;
            return column;
        }
    }
}
