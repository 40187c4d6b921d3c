using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Jalmera.Galritix.CodeStyleEnforcer.Common.Settings;


namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Builds one options page per rule category, all sharing the rules data objects held by
        /// this form, so a change to the data shows in the pages that bind to it.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            // Load global settings.
            GlobalSettings.Instance.Load();

            // Keys double as the list item names and texts, so ChangeCategory and
            // OnCategoryChanged find pages by them; adding a key twice throws.
            m_OptionPages = new Dictionary<string, IOptions>();

            // Rules for names.
            m_NameRulesData = new RulesData<NameRuleData>();
            // Only a starting point: ChangeGlobalRuleFileLocation reads this path when no local
            // file exists yet.
            m_NameRulesData.GlobalRulesFilePath = Path.Combine(RulesHelper.DefaultRulesFolderPath, RulesHelper.NameRulesFileName);
            NameOptions nameOptions = new NameOptions();
            nameOptions.NameRulesData = m_NameRulesData;
            m_OptionPages.Add("Name", nameOptions);

            // Rules for visibility.
            m_VisibilityRulesData = new RulesData<VisibilityRuleData>();
            m_VisibilityRulesData.GlobalRulesFilePath = Path.Combine(RulesHelper.DefaultRulesFolderPath, RulesHelper.VisibilityRulesFileName);
            VisibilityOptions visibilityOptions = new VisibilityOptions();
            visibilityOptions.VisibilityRulesData = m_VisibilityRulesData;
            m_OptionPages.Add("Visibility", visibilityOptions);
            
            // Rules for implementation.
            m_ImplementationRulesData = new RulesData<ImplementationRuleData>();
            m_ImplementationRulesData.GlobalRulesFilePath = Path.Combine(RulesHelper.DefaultRulesFolderPath, RulesHelper.ImplementationRulesFileName);
            ImplementationOptions implementationOptions = new ImplementationOptions();
            implementationOptions.ImplementationRulesData = m_ImplementationRulesData;
            m_OptionPages.Add("Implementation", implementationOptions);

            // Global rule file folder. Has to be after the pages has been created.
            ChangeGlobalFolderLocation(RulesHelper.GlobalRulesFolderPath);

            // Must run after ChangeGlobalFolderLocation, because LoadData is called here on pages
            // whose rules data has just been pointed at its files.
            InitCategories();

            // Select the first category.
            ChangeCategory("Name");
        }

        private void InitCategories()
        {
            foreach (string category in m_OptionPages.Keys)
            {
                ListViewItem li = new ListViewItem(category);
                li.Name = category;
                m_RuleCategories.Items.Add(li);

                IOptions option = m_OptionPages[category];
                option.LoadData();
            }
        }

        private void ChangeCategory(string category)
        {
            // Setting Selected raises SelectedIndexChanged, which shows the page; the key must
            // exist in the list or this throws.
            m_RuleCategories.Items[category].Selected = true;
        }

        private void ShowOptions(string category)
        {
            IOptions option = m_OptionPages[category];
            Control c = option.Control;
            c.Dock = DockStyle.Fill;

            // Remove the old rule options.
            m_SplitContainer.Panel2.SuspendLayout();
            // The panel holds one page at a time; clearing only detaches the old page's control,
            // so it is reused when its category is chosen again.
            m_SplitContainer.Panel2.Controls.Clear();
            m_SplitContainer.Panel2.Controls.Add(c);
            m_SplitContainer.Panel2.ResumeLayout();
        }

        private void OnCategoryChanged(object sender, EventArgs e)
        {
            // SelectedIndexChanged also fires when the old item is deselected, leaving nothing
            // selected for a moment.
            if (m_RuleCategories.SelectedItems.Count == 0)
                return;

            string category = m_RuleCategories.SelectedItems[0].Text;
            ShowOptions(category);
        }

        private void OnOK(object sender, EventArgs e)
        {
            // Only UnauthorizedAccessException is caught; pages before the failing one stay saved
            // and later ones are not saved.
            try
            {
                // Save the rule files.
                foreach (IOptions option in m_OptionPages.Values)
                {
                    option.SaveData();
                }
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show("Unable to save settings to file.", "Unauthorized File Access", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void OnCancel(object sender, EventArgs e)
        {
            Close();
        }

        private void OnDefault(object sender, EventArgs e)
        {
            // Applies to every category, not just the one shown.
            foreach (IOptions option in m_OptionPages.Values)
            {
                option.LoadDefaultData();
            }
        }

        private void OnBrowseFolder(object sender, EventArgs e)
        {
            using (FolderBrowserDialog f = new FolderBrowserDialog())
            {
                f.Description = "Browse for a location for the global rule files";
                f.SelectedPath = RulesHelper.GlobalRulesFolderPath;
                if (f.ShowDialog() != DialogResult.OK)
                    return;

                // Remember the global folder, if the rule files are OK.
                if (ChangeGlobalFolderLocation(f.SelectedPath))
                {
                    // The pages show the rules just loaded from the new folder.
                    foreach (IOptions option in m_OptionPages.Values)
                        option.LoadData();

                    GlobalSettings.Instance.GlobalRulesFolderPath = f.SelectedPath;
                    GlobalSettings.Instance.Save();
                }
            }
        }

        /// <summary>
        /// Returns false when a rule file could not be copied to the new folder, so OnBrowseFolder
        /// does not store that folder.
        /// </summary>
        private bool ChangeGlobalFolderLocation(string newGlobalFolderPath)
        {
            m_GlobalRulesFolder.Text = newGlobalFolderPath;

            // The rule data are bound to their rules in the UI.
            // A change of the rule file location will affect the UI.
            // Each file is tried, even after one fails.
            return ChangeGlobalRuleFileLocation(m_NameRulesData, newGlobalFolderPath) != string.Empty
                & ChangeGlobalRuleFileLocation(m_VisibilityRulesData, newGlobalFolderPath) != string.Empty
                & ChangeGlobalRuleFileLocation(m_ImplementationRulesData, newGlobalFolderPath) != string.Empty;
        }

        private string ChangeGlobalRuleFileLocation<T>(RulesData<T> rulesData, string newGlobalFolderPath) where T : RuleData
        {
            // Get the path to the current file.
            string currentFilePath = rulesData.LocalRulesFilePath;
            // Without a local copy the default global file gives the folder and file name used for
            // the new copy.
            if (!File.Exists(currentFilePath))
            {
                currentFilePath = rulesData.GlobalRulesFilePath;
            }

            string ruleFileName = Path.GetFileName(currentFilePath);
            string localFolderPath = Path.GetDirectoryName(currentFilePath);

            // Add a new local rules copy if it's missing.
            string newRuleFilePath = RulesHelper.AddGlobalRuleFileIfMissing(localFolderPath, newGlobalFolderPath, ruleFileName);
            // When no copy path comes back, the rules data keeps its old file and is not reloaded.
            if (string.IsNullOrEmpty(newRuleFilePath))
            {
                return string.Empty;
            }

            // Load the new ruildata.
            rulesData.LocalRulesFilePath = newRuleFilePath;
            rulesData.Load();

            return newRuleFilePath;
        }
    }
}
