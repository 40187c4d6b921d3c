using System;
using System.Windows.Forms;

using Jalmera.Galritix.CodeStyleEnforcer.Common.Options.ViewModels;


namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    /// <summary>
    /// A page of rule options: one grid row per rule with its code type and the page's columns,
    /// edited in place and saved or reset through the rule options view model.
    /// </summary>
    public abstract class RuleOptionsPage<T> : UserControl, IOptions where T : RuleData
    {
        private DataGridView m_RulesGrid;
        private BindingSource m_RulesSource;
        private RuleOptionsViewModel<T> m_ViewModel;

        protected RuleOptionsPage()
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
            AddColumn(new DataGridViewTextBoxColumn(), "CodeType", "Code Type").ReadOnly = true;

            m_RulesGrid.DataSource = m_RulesSource;
            Controls.Add(m_RulesGrid);
        }

        protected RulesData<T> RulesData { get; set; }

        protected RuleOptionsViewModel<T> ViewModel
        {
            get
            {
                return m_ViewModel;
            }
        }

        /// <summary>
        /// The rows shown: the rule data itself, unless a page shows rows standing for it.
        /// </summary>
        protected virtual object Rows
        {
            get
            {
                return RulesData.Data;
            }
        }

        public Control Control
        {
            get
            {
                return this;
            }
        }

        public void LoadData()
        {
            m_ViewModel = CreateViewModel(RulesData);
            ShowRules();
        }

        public void SaveData()
        {
            // An edit still open in a cell is written to its rule first.
            m_RulesGrid.EndEdit();
            ((IRuleOptionsViewModel<T>)m_ViewModel).Save();
        }

        public void LoadDefaultData()
        {
            ((IRuleOptionsViewModel<T>)m_ViewModel).LoadDefaults();
            ShowRules();
        }

        protected abstract RuleOptionsViewModel<T> CreateViewModel(RulesData<T> rulesData);

        protected DataGridViewColumn AddColumn(DataGridViewColumn column, string propertyName, string headerText)
        {
            column.Name = propertyName;
            column.DataPropertyName = propertyName;
            column.HeaderText = headerText;
            m_RulesGrid.Columns.Add(column);
            return column;
        }

        protected void AddCheckBoxColumn(string propertyName, string headerText)
        {
            AddColumn(new DataGridViewCheckBoxColumn(), propertyName, headerText);
        }

        protected void AddEnumColumn(string propertyName, string headerText, Type enumType)
        {
            DataGridViewComboBoxColumn column = new DataGridViewComboBoxColumn();
            column.ValueType = enumType;
            column.DataSource = Enum.GetValues(enumType);
            AddColumn(column, propertyName, headerText);
        }

        private void ShowRules()
        {
            // Load refills the same list, so the grid is told to read it again.
            m_RulesSource.DataSource = Rows;
            m_RulesSource.ResetBindings(false);
        }
    }
}
