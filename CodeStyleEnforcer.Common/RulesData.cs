using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

using log4net;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    /// <summary>
    /// The rule list of one rule file. The local file, once set, is the one read and written;
    /// until then it is the global one.
    /// </summary>
    public class RulesData<T> where T : RuleData
    {
        private const string RootName = "Rules";

        private static readonly ILog m_Log = LogManager.GetLogger(typeof(RulesData<T>));

        private ObservableCollection<T> m_Data;

        public RulesData()
        {
            m_Data = new ObservableCollection<T>();
        }

        public string GlobalRulesFilePath { get; set; }

        public string LocalRulesFilePath { get; set; }

        /// <summary>
        /// Refilled in place by Load and LoadDefaults; the change notices let bound views follow.
        /// </summary>
        public ObservableCollection<T> Data
        {
            get { return m_Data; }
        }

        public bool IsEmpty
        {
            get { return m_Data.Count == 0; }
        }

        private string RulesFilePath
        {
            get { return string.IsNullOrEmpty(LocalRulesFilePath) ? GlobalRulesFilePath : LocalRulesFilePath; }
        }

        public void Load()
        {
            Load(RulesFilePath);
        }

        public void Save()
        {
            XmlFile.Write(RulesFilePath, RootName, m_Data);
        }

        /// <summary>
        /// Reads the shipped rule file of the same name; the rule file itself changes on Save only.
        /// </summary>
        public void LoadDefaults()
        {
            Load(Path.Combine(RulesHelper.DefaultRulesFolderPath, Path.GetFileName(RulesFilePath)));
        }

        public void Clear()
        {
            m_Data.Clear();
        }

        public T GetRuleData(CodeTypes codeType)
        {
            return m_Data.FirstOrDefault(ruleData => ruleData.CodeType == codeType);
        }

        private void Load(string filePath)
        {
            m_Data.Clear();
            if (!File.Exists(filePath))
            {
                m_Log.WarnFormat("Rule file, {0}, could not be found.", filePath);
                return;
            }

            foreach (T ruleData in XmlFile.Read<List<T>>(filePath, RootName))
                m_Data.Add(ruleData);
        }
    }
}
