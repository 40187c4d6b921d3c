using System;
using System.Windows.Forms;

using Jalmera.Galritix.CodeStyleEnforcer.Common.Options.ViewModels;


namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    /// <summary>
    /// The implementation rules page: one grid row per rule, edited in place on the rules data.
    /// </summary>
    public class ImplementationOptions : UserControl, IOptions
    {
        private DataGridView m_RulesGrid;
        private BindingSource m_RulesSource;
        private IRuleOptionsViewModel<ImplementationRuleData> m_ViewModel;

        public ImplementationOptions()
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
            m_RulesGrid.Columns.Add(codeTypeColumn);

            DataGridViewComboBoxColumn implementationColumn = new DataGridViewComboBoxColumn();
            implementationColumn.Name = "InterfaceImplementation";
            implementationColumn.DataPropertyName = "InterfaceImplementation";
            implementationColumn.HeaderText = "Interface Implementation";
            implementationColumn.ValueType = typeof(InterfaceImplementation);
            implementationColumn.DataSource = Enum.GetValues(typeof(InterfaceImplementation));
            m_RulesGrid.Columns.Add(implementationColumn);

            m_RulesGrid.DataSource = m_RulesSource;
            Controls.Add(m_RulesGrid);
        }

        public RulesData<ImplementationRuleData> ImplementationRulesData { get; set; }

        public Control Control
        {
            get
            {
                return this;
            }
        }

        public void LoadData()
        {
            m_ViewModel = new ImplementationRuleOptionsViewModel(ImplementationRulesData);
            ShowRules();
        }

        public void SaveData()
        {
            // An edit still open in a cell is written to its rule first.
            m_RulesGrid.EndEdit();
            m_ViewModel.Save();
        }

        public void LoadDefaultData()
        {
            m_ViewModel.LoadDefaults();
            ShowRules();
        }

        private void ShowRules()
        {
            // Load refills the same list, so the grid is told to read it again.
            m_RulesSource.DataSource = ImplementationRulesData.Data;
            m_RulesSource.ResetBindings(false);
        }
    }
}
