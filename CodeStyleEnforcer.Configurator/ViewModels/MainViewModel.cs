/*
 * Sets up logging and an options view model whose buttons read Save and Exit, loads the stored
 * global settings, and exposes the global rules folder as a bindable property. The browse command
 * shows a folder dialog and asks each rule set in the options to move its global rule file to the
 * chosen folder. It saves the new path only when all of them succeed.
 */
using Jalmera.Galritix.CodeStyleEnforcer.Common;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Commands;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Data;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Options.ViewModels;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Settings;
using System.Windows.Input;

namespace Jalmera.Galritix.CodeStyleEnforcer.Configurator.ViewModels
{
    public class MainViewModel : NotifyPropertyChanged
    {
        private string m_GlobalRulesLocation;

        public MainViewModel()
        {
            Logger.Initialize();
            OptionsViewModel = new OptionsViewModel()
            {
                OKText = "Save",
                CancelText = "Exit",
            };

            // Settings must be loaded before the next line reads the stored folder path.
            GlobalSettings.Instance.Load();
            GlobalRulesLocation = GlobalSettings.Instance.GlobalRulesFolderPath;

            BrowseGlobalRulesLocationCommand = new DelegateCommand(
                () => 
                {
                    BrowseGlobalRulesLocation();
                } );
        }

        public OptionsViewModel OptionsViewModel
        {
            get;
            private set;
        }

        public string GlobalRulesLocation
        {
            get
            {
                return m_GlobalRulesLocation;
            }
            set
            {
                SetAndFirePropertyChanged( () => GlobalRulesLocation, ref m_GlobalRulesLocation, value );
            }
        }

        public ICommand BrowseGlobalRulesLocationCommand
        {
            get;
            private set;
        }

        private void BrowseGlobalRulesLocation()
        {
            using( var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog() )
            {
                folderBrowserDialog.Description = "Browse for a location for the global rule files";
                // The dialog opens at the folder RulesHelper reports, not at the bound
                // GlobalRulesLocation value.
                folderBrowserDialog.SelectedPath = RulesHelper.GlobalRulesFolderPath;

                if( folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK )
                {
                    return;
                }

                // Rule sets are updated before saving, so an exception in a rule set, or a rule file
                // that could not be copied, leaves the stored path unchanged.
                if( !ChangeGlobalFolderLocation( folderBrowserDialog.SelectedPath ) )
                {
                    return;
                }

                GlobalSettings.Instance.GlobalRulesFolderPath = folderBrowserDialog.SelectedPath;
                GlobalSettings.Instance.Save();
            }
        }

        private bool ChangeGlobalFolderLocation( string newGlobalFolderPath )
        {
            // The bound property changes first, so the view shows the chosen folder even if a rule
            // set then fails.
            GlobalRulesLocation = newGlobalFolderPath;
            // Starts true, so with no rule sets the result is true and the path is saved.
            bool ruleFilesAreOK = true;
            foreach( var ruleSet in OptionsViewModel.RuleOptions )
            {
                // &= does not short-circuit, so every rule set is still asked after one fails. An
                // empty returned string counts as failure: results "a", "", "b" give false.
                ruleFilesAreOK &= ruleSet.ChangeGlobalRuleFileLocation( newGlobalFolderPath ) != string.Empty;
            }

            return ruleFilesAreOK;
        }
    }
}
