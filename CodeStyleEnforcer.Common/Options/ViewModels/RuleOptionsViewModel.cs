/*
 * Generic base for a rule set's options page, owning one RulesData that is either created lazily
 * from a file name or supplied ready-made. The explicit interface members forward to protected
 * virtual methods, so subclasses can extend Save, LoadDefaults and folder changes. Creating the
 * data and changing the folder share one routine: it picks the existing rules file, has
 * RulesHelper place it in the target folder and loads from the returned path.
 */
using System.IO;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Options.ViewModels
{
	public class RuleOptionsViewModel<T> : IRuleOptionsViewModel<T> where T : RuleData
	{
		private RulesData<T> m_RulesData;
		private string m_RulesFileName;

		public RuleOptionsViewModel(string rulesFileName)
		{
			m_RulesFileName = rulesFileName;
		}

		public RuleOptionsViewModel(RulesData<T> rulesData)
		{
			m_RulesData = rulesData;
		}

		public string Title { get; set; }

		public RulesData<T> RulesData
		{
			get
			{
				if(m_RulesData == null)
				{
					// Reached only when the object was built from a file name; a supplied
					// RulesData is never replaced.
					m_RulesData = CreateRulesData(m_RulesFileName);
				}
				return m_RulesData;
			}
		}

		protected virtual void Save()
		{
			RulesData.Save();
		}

		protected virtual void LoadDefaults()
		{
			RulesData.LoadDefaults();
		}

		#region IRuleOptionsViewModel<T> Members

		void IRuleOptionsViewModel<T>.Save()
		{
			Save();
		}

		void IRuleOptionsViewModel<T>.LoadDefaults()
		{
			LoadDefaults();
		}

		string IRuleOptionsViewModel<T>.ChangeGlobalRuleFileLocation(string newGlobalFolderPath)
		{
			return ChangeGlobalRuleFileLocation(newGlobalFolderPath);
		}

		#endregion

		protected virtual string ChangeGlobalRuleFileLocation(string newGlobalFolderPath)
		{
			return ChangeGlobalRuleFileLocation(RulesData, newGlobalFolderPath);
		}

		private string ChangeGlobalRuleFileLocation(RulesData<T> rulesData, string newGlobalFolderPath)
		{
			var oldLocalFilePath = rulesData.LocalRulesFilePath;
			// The local file is preferred; if it does not exist, the global default file supplies
			// the file name and source folder.
			if(File.Exists(oldLocalFilePath) == false)
			{
				oldLocalFilePath = rulesData.GlobalRulesFilePath;
			}
			var fileName = Path.GetFileName(oldLocalFilePath);
			var oldFolderPath = Path.GetDirectoryName(oldLocalFilePath);
			var newLocalFilePath = RulesHelper.AddGlobalRuleFileIfMissing(oldFolderPath, newGlobalFolderPath, fileName);
			// With no path returned, the data keeps its old path and is not reloaded, and callers
			// get an empty string.
			if(string.IsNullOrEmpty(newLocalFilePath))
			{
				return string.Empty;
			}
			rulesData.LocalRulesFilePath = newLocalFilePath;
			rulesData.Load();
			return newLocalFilePath;
		}

		private RulesData<T> CreateRulesData(string rulesFileName)
		{
			var rulesData = new RulesData<T>();
			rulesData.GlobalRulesFilePath = Path.Combine(RulesHelper.DefaultRulesFolderPath, rulesFileName);
			ChangeGlobalRuleFileLocation(rulesData, RulesHelper.GlobalRulesFolderPath);
			return rulesData;
		}
	}
}
