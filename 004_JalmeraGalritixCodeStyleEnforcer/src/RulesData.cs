using System.Collections.Generic;
using System.IO;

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

        private List<T> m_Data;

        public RulesData()
        {
            m_Data = new List<T>();
        }

        public string GlobalRulesFilePath { get; set; }

        public string LocalRulesFilePath { get; set; }

        public List<T> Data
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
            return m_Data.Find(ruleData => ruleData.CodeType == codeType);
        }

        private void Load(string filePath)
        {
            m_Data.Clear();
            if (!File.Exists(filePath))
            {
                m_Log.WarnFormat("Rule file, {0}, could not be found.", filePath);
                return;
            }

            m_Data.AddRange(XmlFile.Read<List<T>>(filePath, RootName));
        }
    }
}
