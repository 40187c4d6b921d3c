/*
 * Keeps the per-solution settings in one shared instance. Load refills it from the settings file
 * beside the open solution, and Save writes it back. The path comes from SolutionManager. With no
 * solution open, Load leaves the defaults (null values and no inactive projects), and Save writes
 * nothing.
 */
using System.Collections.Generic;
using System.IO;

using EnvDTE;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Settings
{
    /// <summary>
    /// The open solution's settings, kept beside the solution file. Unset values are null, so the
    /// callers can tell a question never asked from an answer.
    /// </summary>
    public class LocalSettings
    {
        private const string SettingsFileName = "CodeStyleEnforcer.settings";
        private const string RootName = "LocalSettings";

        private static readonly LocalSettings m_Instance = new LocalSettings();

        public LocalSettings()
        {
            InactiveProjects = new List<string>();
        }

        public static LocalSettings Instance
        {
            get { return m_Instance; }
        }

        public bool? Active { get; set; }

        public RulesLocation? RulesLocation { get; set; }

        /// <summary>
        /// The unique names of the projects switched off; every other project is active.
        /// </summary>
        public List<string> InactiveProjects { get; set; }

        private static string SettingsFilePath
        {
            get
            {
                string solutionFolderPath = SolutionManager.Instance.SolutionFolderPath;
                return string.IsNullOrEmpty(solutionFolderPath) ? null : Path.Combine(solutionFolderPath, SettingsFileName);
            }
        }

        public bool GetActiveState(Project project)
        {
            // A null project counts as active, and so does every project whose unique name is not
            // listed.
            return project == null || !InactiveProjects.Contains(project.UniqueName);
        }

        public void SetActiveState(Project project, bool active)
        {
            // Removing first keeps a name from being listed twice when a project is switched off
            // again.
            InactiveProjects.Remove(project.UniqueName);
            if (!active)
                InactiveProjects.Add(project.UniqueName);

            // Each change is written to the file at once.
            Save();
        }

        public void Load()
        {
            string settingsFilePath = SettingsFilePath;
            // Read into a fresh instance and copied, so the shared instance keeps its identity and
            // values absent from the file come back as null.
            LocalSettings settings = new LocalSettings();
            if (settingsFilePath != null && File.Exists(settingsFilePath))
                settings = XmlFile.Read<LocalSettings>(settingsFilePath, RootName);

            Active = settings.Active;
            RulesLocation = settings.RulesLocation;
            InactiveProjects = settings.InactiveProjects;
        }

        public void Save()
        {
            string settingsFilePath = SettingsFilePath;
            if (settingsFilePath != null)
                XmlFile.Write(settingsFilePath, RootName, this);
        }
    }
}
