/*
 * Keeps the name, visibility and implementation rules for the open solution and handles the
 * package's commands. When a solution opens, it loads the local and global settings, makes sure
 * the global rule files exist, and then tries to activate. Activation may ask the user through a
 * dialog, then adds a "Code Style Enforcer" solution folder with the three rule files, loads each
 * rule file found there, and turns each code type's entry into a rule object in RulesStorage. It
 * then raises Activated. Adding or removing a file in that folder reloads the matching rules, and
 * closing the solution resets the rules and raises Deactivated.
 */
namespace Jalmera.Galritix.CodeStyleEnforcer.Package.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Windows.Interop;
    using EnvDTE;
    using Jalmera.Galritix.CodeStyleEnforcer.Common;
    using Jalmera.Galritix.CodeStyleEnforcer.Common.Dialogs;
    using Jalmera.Galritix.CodeStyleEnforcer.Common.Options.ViewModels;
    using Jalmera.Galritix.CodeStyleEnforcer.Common.Reports;
    using Jalmera.Galritix.CodeStyleEnforcer.Common.Services;
    using Jalmera.Galritix.CodeStyleEnforcer.Common.Settings;
    using log4net;
    using Microsoft.VisualStudio.Shell.Interop;
    using Jalmera.Galritix.CodeStyleEnforcer.Package.Options;

    /// <summary>
    ///   Implements the Code Style Enforcer rules service.
    /// </summary>
    public class CodeStyleEnforcerRulesService : ICodeStyleEnforcerRulesService, SCodeStyleEnforcerRulesService, ICodeStyleEnforcerCommands
    {
        /// <summary>
        /// One logger shared by all instances; used only for debug and error messages.
        /// </summary>
        private static readonly ILog m_Log = LogManager.GetLogger(typeof(CodeStyleEnforcerRulesService));

        /// <summary>
        /// Each rules data object holds the global and local rule file paths and the loaded data
        /// for one kind of rule. The rule objects and the options view models are both built from
        /// these.
        /// </summary>
        private RulesData<NameRuleData> m_NameRulesData;
        private RulesData<VisibilityRuleData> m_VisibilityRulesData;
        private RulesData<ImplementationRuleData> m_ImplementationRulesData;
        /// <summary>
        /// Taken from the SolutionManager singleton; LoadRulesIfNotLoaded reads the same instance
        /// through SolutionManager.Instance.
        /// </summary>
        private SolutionManager m_SolutionManager;
        /// <summary>
        /// Holds the built rule objects per code type; GetRulesForCodeType answers from here, so
        /// callers see the state after the last load or clear.
        /// </summary>
        private RulesStorage m_RulesStorage;
        /// <summary>
        /// May be null, in which case SetVisualStudioAsOwner leaves dialogs without an owner.
        /// </summary>
        private IVsUIShell m_UIShellService;

        /// <summary>
        /// Backing delegates for the explicit Activated and Deactivated events.
        /// </summary>
        private EventHandler m_Activated;
        private EventHandler m_Deactivated;
        
        /// <summary>
        /// Only creates empty containers; no settings or rule files are read until SolutionOpened.
        /// </summary>
        public CodeStyleEnforcerRulesService(IVsUIShell uiShellService)
        {
            m_UIShellService = uiShellService;

            m_SolutionManager = SolutionManager.Instance;
            m_NameRulesData = new RulesData<NameRuleData>();
            m_VisibilityRulesData = new RulesData<VisibilityRuleData>();
            m_ImplementationRulesData = new RulesData<ImplementationRuleData>();
            m_RulesStorage = new RulesStorage();
        }

        /// <summary>
        /// Set to true only by ActivateEnforcer and to false only by DeactivateEnforcer.
        /// </summary>
        protected virtual bool IsActive { get; private set; }

        #region Private methods

        /// <summary>
        /// Loads the name rules data, then visits every CodeTypes value and adds a NameRule for
        /// each code type that has data; code types without data get no rule. Storage is not
        /// cleared here: callers either clear it first or, like LoadRules, only call this while the
        /// data is empty.
        /// </summary>
        private void LoadNameRules()
        {
            m_Log.Debug("Loading name rules...");
            m_NameRulesData.Load();

            foreach (CodeTypes codeType in Enum.GetValues(typeof(CodeTypes)))
            {
                NameRuleData ruleData = m_NameRulesData.GetRuleData(codeType);

                if (ruleData != null)
                {
                    NameRule nameRule = new NameRule(ruleData);
                    m_RulesStorage.AddCodeRule(codeType, nameRule);
                }
            }
        }

        /// <summary>
        /// Same steps as LoadNameRules, building VisibilityRule objects.
        /// </summary>
        private void LoadVisibilityRules()
        {
            m_Log.Debug("Loading visibility rules...");
            m_VisibilityRulesData.Load();

            foreach (CodeTypes codeType in Enum.GetValues(typeof(CodeTypes)))
            {
                VisibilityRuleData ruleData = m_VisibilityRulesData.GetRuleData(codeType);

                if (ruleData != null)
                {
                    VisibilityRule visibilityRule = new VisibilityRule(ruleData);
                    m_RulesStorage.AddCodeRule(codeType, visibilityRule);
                }
            }
        }

        /// <summary>
        /// Same steps as LoadNameRules, building ImplementationRule objects.
        /// </summary>
        private void LoadImplementationRules()
        {
            m_Log.Debug("Loading implementation rules...");
            m_ImplementationRulesData.Load();

            foreach (CodeTypes codeType in Enum.GetValues(typeof(CodeTypes)))
            {
                ImplementationRuleData ruleData = m_ImplementationRulesData.GetRuleData(codeType);

                if (ruleData != null)
                {
                    ImplementationRule implementationRule = new ImplementationRule(ruleData);
                    m_RulesStorage.AddCodeRule(codeType, implementationRule);
                }
            }
        }

        /// <summary>
        /// Clearing first keeps the three loads from adding rules on top of the ones already
        /// stored.
        /// </summary>
        private void ReloadAllRules()
        {
            m_RulesStorage.ClearRules();

            LoadNameRules();
            LoadVisibilityRules();
            LoadImplementationRules();
        }

        /// <summary>
        /// Returns false if the user declines the activation dialog or if the solution folder
        /// cannot be created; otherwise it copies any missing rule file into the folder from its
        /// global path. Only an explicit false from ShowDialog counts as declining; any other
        /// result records activation as wanted.
        /// </summary>
        private bool AddCSEToSolution()
        {
            if (IsActivationDialogNeeded)
            {
                ActivationDialog activationDialog = new ActivationDialog();
                SetVisualStudioAsOwner(activationDialog);

                if (activationDialog.ShowDialog() == false)
                {
                    IsActivationWanted = false;
                    return false;
                }
                else
                {
                    IsActivationWanted = true;
                }
            }

            Project cseProject = m_SolutionManager.AddSolutionFolder("Code Style Enforcer");
            if (cseProject == null)
            {
                return false;
            }

            // The global paths must already be set by InitGlobalRuleFiles, which SolutionOpened
            // runs before activating.
            RulesHelper.AddSolutionRuleFileIfMissing(cseProject, RulesHelper.NameRulesFileName, m_NameRulesData.GlobalRulesFilePath);
            RulesHelper.AddSolutionRuleFileIfMissing(
                cseProject, 
                RulesHelper.VisibilityRulesFileName, 
                m_VisibilityRulesData.GlobalRulesFilePath);
            RulesHelper.AddSolutionRuleFileIfMissing(
                cseProject, 
                RulesHelper.ImplementationRulesFileName, 
                m_ImplementationRulesData.GlobalRulesFilePath);

            return true;
        }

        /// <summary>
        /// Gives the WPF window the dialog owner handle from the Visual Studio shell and centers it
        /// on that window.
        /// </summary>
        private void SetVisualStudioAsOwner(System.Windows.Window window)
        {
            if (m_UIShellService == null)
            {
                return;
            }

            WindowInteropHelper wih = new WindowInteropHelper(window);

            IntPtr hwnd;
            m_UIShellService.GetDialogOwnerHwnd(out hwnd);

            wih.Owner = hwnd;
            m_UIShellService.CenterDialogOnWindow(wih.Handle, hwnd);
        }

        /// <summary>
        /// For each rule kind, asks RulesHelper to place the rule file in the global folder, taking
        /// it from the default folder if it is missing there, and stores the path it returns.
        /// </summary>
        private void InitGlobalRuleFiles()
        {
            m_NameRulesData.GlobalRulesFilePath = RulesHelper.AddGlobalRuleFileIfMissing(
                RulesHelper.DefaultRulesFolderPath, 
                RulesHelper.GlobalRulesFolderPath, 
                RulesHelper.NameRulesFileName);

            m_VisibilityRulesData.GlobalRulesFilePath = RulesHelper.AddGlobalRuleFileIfMissing(
                RulesHelper.DefaultRulesFolderPath, 
                RulesHelper.GlobalRulesFolderPath, 
                RulesHelper.VisibilityRulesFileName);

            m_ImplementationRulesData.GlobalRulesFilePath = RulesHelper.AddGlobalRuleFileIfMissing(
                RulesHelper.DefaultRulesFolderPath, 
                RulesHelper.GlobalRulesFolderPath, 
                RulesHelper.ImplementationRulesFileName);
        }

        #endregion Private methods

        #region Protected methods

        /// <summary>
        /// Order matters: the settings must be loaded before ActivateEnforcer reads LocalSettings,
        /// and the global paths must be set before AddCSEToSolution copies files from them.
        /// </summary>
        protected virtual void SolutionOpened()
        {
            m_Log.Debug("SolutionOpened");

            LocalSettings.Instance.Load();
            GlobalSettings.Instance.Load();

            InitGlobalRuleFiles();
            ActivateEnforcer();
        }

        /// <summary>
        /// Resets the storage and all three rules data objects, so the next solution loads its own
        /// rule files rather than keeping these ones.
        /// </summary>
        protected virtual void SolutionClosed()
        {
            m_Log.Debug("SolutionClosed");

            m_RulesStorage.ClearRules();

            m_NameRulesData.Clear();
            m_VisibilityRulesData.Clear();
            m_ImplementationRulesData.Clear();

            DeactivateEnforcer();
        }

        /// <summary>
        /// Ignores items from any project other than the "Code Style Enforcer" folder; LoadRules
        /// also ignores file names it does not know.
        /// </summary>
        protected virtual void AddFile(string projectName, string projectItemFilePath)
        {
            if (projectName != "Code Style Enforcer")
            {
                return;
            }

            LoadRules(projectItemFilePath);
        }

        protected virtual void RemoveFile(string projectName, string projectItemFilePath)
        {
            if (projectName != "Code Style Enforcer")
            {
                return;
            }

            // If the file name matches no rule file, no data is cleared, but the storage is still
            // rebuilt from what remains.
            string fileName = Path.GetFileName(projectItemFilePath);
            m_Log.DebugFormat("Solution item, {0}, removed.", fileName);

            // Clears the file's rule data, then builds the storage again from the files still
            // loaded, so adding the file back does not store its rules twice.
            if (fileName == RulesHelper.NameRulesFileName)
            {
                m_NameRulesData.Clear();
            }
            else if (fileName == RulesHelper.VisibilityRulesFileName)
            {
                m_VisibilityRulesData.Clear();
            }
            else if (fileName == RulesHelper.ImplementationRulesFileName)
            {
                m_ImplementationRulesData.Clear();
            }

            m_RulesStorage.ClearRules();
            if (!m_NameRulesData.IsEmpty)
            {
                LoadNameRules();
            }

            if (!m_VisibilityRulesData.IsEmpty)
            {
                LoadVisibilityRules();
            }

            if (!m_ImplementationRulesData.IsEmpty)
            {
                LoadImplementationRules();
            }
        }

        /// <summary>
        /// Does nothing if the solution has no "Code Style Enforcer" folder; otherwise loads every
        /// item in it, and LoadRules skips kinds that are already loaded.
        /// </summary>
        private void LoadRulesIfNotLoaded()
        {
            Project cseProject = SolutionManager.Instance.FindSolutionFolder("Code Style Enforcer");
            if (cseProject == null)
            {
                return;
            }

            foreach (ProjectItem projectItem in cseProject.ProjectItems)
            {
                LoadRules(projectItem);
            }
        }

        /// <summary>
        /// EnvDTE FileNames indexes from 1. An item whose path cannot be read is logged and
        /// skipped, and the other items still load.
        /// </summary>
        private void LoadRules(ProjectItem projectItem)
        {
            string filePath = string.Empty;
            try
            {
                filePath = projectItem.FileNames[1];
            }
            catch (IndexOutOfRangeException ex)
            {
                m_Log.Error("Unable to retrieve file path for existing project item.", ex);
                return;
            }

            LoadRules(filePath);
        }

        /// <summary>
        /// Picks the rules kind by file name and loads it only while that kind's data is empty. For
        /// example, a second AddFile for the name rules file does nothing until RemoveFile or
        /// SolutionClosed clears that data. InitRuleFile gets the local path and the global path,
        /// and its result becomes LocalRulesFilePath before loading.
        /// </summary>
        private void LoadRules(string filePath)
        {
            string fileName = Path.GetFileName(filePath);
            m_Log.DebugFormat("Loading rules for {0}.", fileName);

            if (fileName == RulesHelper.NameRulesFileName && m_NameRulesData.IsEmpty)
            {
                m_NameRulesData.LocalRulesFilePath = RulesHelper.InitRuleFile(
                    filePath, 
                    m_NameRulesData.GlobalRulesFilePath);
                LoadNameRules();
            }
            else if (fileName == RulesHelper.VisibilityRulesFileName && m_VisibilityRulesData.IsEmpty)
            {
                m_VisibilityRulesData.LocalRulesFilePath = RulesHelper.InitRuleFile(
                    filePath, 
                    m_VisibilityRulesData.GlobalRulesFilePath);
                LoadVisibilityRules();
            }
            else if (fileName == RulesHelper.ImplementationRulesFileName && m_ImplementationRulesData.IsEmpty)
            {
                m_ImplementationRulesData.LocalRulesFilePath = RulesHelper.InitRuleFile(
                    filePath, 
                    m_ImplementationRulesData.GlobalRulesFilePath);
                LoadImplementationRules();
            }
        }

        #endregion Protected methods

        #region ICodeStyleEnforcerRulesService Members

        /// <summary>
        /// Reads the current storage, so it returns no rules for a kind that has not been loaded.
        /// </summary>
        protected virtual IEnumerable<ICodeRule> GetRulesForCodeType(CodeTypes codeType)
        {
            return m_RulesStorage.GetRulesForCodeType(codeType);
        }

        /// <summary>
        /// The explicit interface members forward to protected virtual methods so subclasses can
        /// override the behavior.
        /// </summary>
        void ICodeStyleEnforcerRulesService.SolutionOpened()
        {
            SolutionOpened();
        }

        void ICodeStyleEnforcerRulesService.SolutionClosed()
        {
            SolutionClosed();
        }

        void ICodeStyleEnforcerRulesService.AddFile(string projectName, string projectItemFilePath)
        {
            AddFile(projectName, projectItemFilePath);
        }

        void ICodeStyleEnforcerRulesService.RemoveFile(string projectName, string projectItemFilePath)
        {
            RemoveFile(projectName, projectItemFilePath);
        }

        IEnumerable<ICodeRule> ICodeStyleEnforcerRulesService.GetRulesForCodeType(CodeTypes codeType)
        {
            return GetRulesForCodeType(codeType);
        }

        bool ICodeStyleEnforcerRulesService.IsActive
        {
            get { return IsActive; }
        }

        #endregion ICodeStyleEnforcerRulesService Members

        #region Activation

        /// <summary>
        /// The dialog is needed if the question was never asked, or if the user wanted activation
        /// but RulesLocation has no value yet. It is not needed if the user declined. For example,
        /// Active = true with no RulesLocation gives true, and Active = false gives false.
        /// </summary>
        public static bool IsActivationDialogNeeded
        {
            get
            {
                if (HasActivationQuestionBeenAskedBefore)
                {
                    if (!IsActivationWanted)
                    {
                        return false;
                    }

                    return !HasBeenActivatedBefore;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// A null Active setting means the user has never answered.
        /// </summary>
        private static bool HasActivationQuestionBeenAskedBefore
        {
            get { return LocalSettings.Instance.Active.HasValue; }
        }

        private static bool HasBeenActivatedBefore
        {
            get { return LocalSettings.Instance.RulesLocation.HasValue; }
        }

        /// <summary>
        /// A null setting counts as wanted, so the first open goes on to AddCSEToSolution, where
        /// the dialog asks the question. The setter saves the settings at once.
        /// </summary>
        private static bool IsActivationWanted
        {
            get
            {
                if (LocalSettings.Instance.Active == null)
                {
                    return true;
                }

                return LocalSettings.Instance.Active.Value;
            }

            set
            {
                LocalSettings.Instance.Active = value;
                LocalSettings.Instance.Save();
            }
        }

        #endregion Activation

        #region Enforcer

        /// <summary>
        /// Returns false if the enforcer is already active, if the user has declined, or if the
        /// solution setup fails. Rules are loaded before IsActive is set and Activated is raised,
        /// so handlers already see them.
        /// </summary>
        private bool ActivateEnforcer()
        {
            if (IsActive || !IsActivationWanted)
            {
                return false;
            }

            if (!AddCSEToSolution())
            {
                return false;
            }

            LoadRulesIfNotLoaded();

            IsActive = true;
            FireActivated();
            m_Log.Debug("Code Style Enforcer activated.");

            return true;
        }

        /// <summary>
        /// Does not touch the rules; SolutionClosed clears them before calling this.
        /// </summary>
        private void DeactivateEnforcer()
        {
            IsActive = false;
            FireDeactivated();
            m_Log.Debug("Code Style Enforcer deactivated.");
        }

        /// <summary>
        /// Raises the event on the calling thread. Handlers subscribe through the explicit
        /// interface events.
        /// </summary>
        private void FireActivated()
        {
            if (m_Activated != null)
            {
                m_Activated(this, EventArgs.Empty);
            }
        }

        private void FireDeactivated()
        {
            if (m_Deactivated != null)
            {
                m_Deactivated(this, EventArgs.Empty);
            }
        }

        #endregion Enforcer

        #region ICodeStyleEnforcerCommands Members

        void ICodeStyleEnforcerCommands.ToggleActiveSolution()
        {
            ToggleActiveSolution();
        }

        /// <summary>
        /// The new choice is saved before acting. Turning the enforcer on sets Active to true, so
        /// ActivateEnforcer shows the dialog again only if RulesLocation has no value.
        /// </summary>
        protected virtual void ToggleActiveSolution()
        {
            if (IsActive)
            {
                IsActivationWanted = false;
                DeactivateEnforcer();
            }
            else
            {
                IsActivationWanted = true;
                ActivateEnforcer();
            }
        }

        void ICodeStyleEnforcerCommands.ToggleActiveProject()
        {
            ToggleActiveProject();
        }

        /// <summary>
        /// Flips the active project's stored state without changing IsActive; does nothing when
        /// there is no active project.
        /// </summary>
        protected virtual void ToggleActiveProject()
        {
            Project activeProject = m_SolutionManager.ActiveProject;
            if (activeProject == null)
            {
                return;
            }

            bool currentState = LocalSettings.Instance.GetActiveState(activeProject);
            LocalSettings.Instance.SetActiveState(activeProject, !currentState);
        }

        bool ICodeStyleEnforcerCommands.IsSolutionActive
        {
            get { return IsSolutionActive; }
        }

        /// <summary>
        /// Reports the stored wish, not IsActive. It is true when the question has never been
        /// asked, even if the enforcer was never activated.
        /// </summary>
        protected virtual bool IsSolutionActive
        {
            get { return IsActivationWanted; }
        }

        bool ICodeStyleEnforcerCommands.IsProjectActive
        {
            get { return IsProjectActive; }
        }

        /// <summary>
        /// False when there is no active project.
        /// </summary>
        protected virtual bool IsProjectActive
        {
            get
            {
                Project activeProject = m_SolutionManager.ActiveProject;
                if (activeProject == null)
                {
                    return false;
                }

                return LocalSettings.Instance.GetActiveState(activeProject);
            }
        }

        void ICodeStyleEnforcerCommands.GenerateReport()
        {
            GenerateReport();
        }

        protected virtual void GenerateReport()
        {
            ReportDialog reportDialog = new ReportDialog(this);
            reportDialog.ShowDialog();
        }

        void ICodeStyleEnforcerCommands.ShowProperties()
        {
            ShowProperties();
        }

        protected virtual void ShowProperties()
        {
            // The view models wrap the same rules data objects the rule loaders read, so edits in
            // the dialog change those objects directly.
            ObservableCollection<IRuleOptionsViewModel<RuleData>> ruleOptionsList =
                new ObservableCollection<IRuleOptionsViewModel<RuleData>>()
                    {
                        new NameRuleOptionsViewModel(m_NameRulesData), 
                        new VisibilityRuleOptionsViewModel(m_VisibilityRulesData), 
                        new ImplementationRuleOptionsViewModel(m_ImplementationRulesData)
                    };

            OptionsDialog optionsDialog = new OptionsDialog(ruleOptionsList);
            SetVisualStudioAsOwner(optionsDialog);

            // The rule objects hold the data the view models edit, so they are rebuilt from the
            // files either way: on cancel this discards the edits, on OK it reads the saved data.
            optionsDialog.ShowDialog();
            ReloadAllRules();
        }

        #endregion ICodeStyleEnforcerCommands Members

        #region Events

        /// <summary>
        /// The add and remove accessors store handlers in the private delegates, which
        /// FireActivated and FireDeactivated invoke.
        /// </summary>
        event EventHandler ICodeStyleEnforcerRulesService.Activated
        {
            add
            {
                m_Activated += value;
            }
            remove
            {
                m_Activated -= value;
            }
        }

        event EventHandler ICodeStyleEnforcerRulesService.Deactivated
        {
            add
            {
                m_Deactivated += value;
            }
            remove
            {
                m_Deactivated -= value;
            }
        }

        #endregion Events
    }
}
