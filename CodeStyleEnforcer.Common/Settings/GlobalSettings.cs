/*
 * Holds the user-wide settings in one shared instance, stored as XML in the documents folder under
 * a fixed root name. Load refills that instance from the file and falls back to defaults for
 * anything missing.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Settings
{
    /// <summary>
    /// The user's settings, kept in the Code Style Enforcer folder of the user's documents.
    /// </summary>
    public class GlobalSettings
    {
        private const string SettingsFileName = "GlobalSettings.xml";
        private const string RootName = "GlobalSettings";

        private static readonly GlobalSettings m_Instance = new GlobalSettings();

        public GlobalSettings()
        {
            CSEDocumentsFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Code Style Enforcer");
            // Qualified with Settings because the property of the same name hides the enum type
            // inside this class.
            RulesLocation = Settings.RulesLocation.Local;
        }

        public static GlobalSettings Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// Not serialized; the constructor always rebuilds it from the user's documents folder.
        /// </summary>
        [XmlIgnore]
        public string CSEDocumentsFolderPath { get; set; }

        public string GlobalRulesFolderPath { get; set; }

        public RulesLocation? RulesLocation { get; set; }

        private string SettingsFilePath
        {
            get { return Path.Combine(CSEDocumentsFolderPath, SettingsFileName); }
        }

        public void Load()
        {
            // Read into a fresh instance and copied, so the shared instance stays the same object.
            GlobalSettings settings = new GlobalSettings();
            if (File.Exists(SettingsFilePath))
                settings = XmlFile.Read<GlobalSettings>(SettingsFilePath, RootName);

            GlobalRulesFolderPath = settings.GlobalRulesFolderPath;
            // A missing or empty global folder falls back to the rules folder inside the documents
            // folder.
            if (string.IsNullOrEmpty(GlobalRulesFolderPath))
                GlobalRulesFolderPath = Path.Combine(CSEDocumentsFolderPath, RulesHelper.GlobalRulesFolderName);

            RulesLocation = settings.RulesLocation ?? Settings.RulesLocation.Local;
        }

        public void Save()
        {
            XmlFile.Write(SettingsFilePath, RootName, this);
        }
    }
}
