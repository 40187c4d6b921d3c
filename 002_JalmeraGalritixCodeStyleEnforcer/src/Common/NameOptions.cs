using System;
using System.Windows.Forms;

using Jalmera.Galritix.CodeStyleEnforcer.Common.Options.ViewModels;


namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    /// <summary>
    /// The name rules page: one grid row per rule, edited in place on the rules data.
    /// </summary>
    public class NameOptions : UserControl, IOptions
    {
        private DataGridView m_RulesGrid;
        private BindingSource m_RulesSource;
        private IRuleOptionsViewModel<NameRuleData> m_ViewModel;

        public NameOptions()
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

            DataGridViewTextBoxColumn prefixColumn = new DataGridViewTextBoxColumn();
            prefixColumn.Name = "Prefix";
            prefixColumn.DataPropertyName = "Prefix";
            prefixColumn.HeaderText = "Prefix";
            m_RulesGrid.Columns.Add(prefixColumn);

            DataGridViewTextBoxColumn suffixColumn = new DataGridViewTextBoxColumn();
            suffixColumn.Name = "Suffix";
            suffixColumn.DataPropertyName = "Suffix";
            suffixColumn.HeaderText = "Suffix";
            m_RulesGrid.Columns.Add(suffixColumn);

            DataGridViewComboBoxColumn caseColumn = new DataGridViewComboBoxColumn();
            caseColumn.Name = "Case";
            caseColumn.DataPropertyName = "Case";
            caseColumn.HeaderText = "Case";
            caseColumn.ValueType = typeof(IdentifierCase);
            caseColumn.DataSource = Enum.GetValues(typeof(IdentifierCase));
            m_RulesGrid.Columns.Add(caseColumn);

            m_RulesGrid.Columns.Add(CreateCheckBoxColumn("AllowDigits", "Digits"));
            m_RulesGrid.Columns.Add(CreateCheckBoxColumn("AllowUnderscore", "Underscore"));
            m_RulesGrid.Columns.Add(CreateCheckBoxColumn("AllowAccentedChars", "Accented"));

            m_RulesGrid.DataSource = m_RulesSource;
            Controls.Add(m_RulesGrid);
        }

        public RulesData<NameRuleData> NameRulesData { get; set; }

        public Control Control
        {
            get
            {
                return this;
            }
        }

        public void LoadData()
        {
            m_ViewModel = new NameRuleOptionsViewModel(NameRulesData);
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
            m_RulesSource.DataSource = NameRulesData.Data;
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
