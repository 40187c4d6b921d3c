/*
 * Defines the three rule option view models, each bound to one RulesData, either loaded from its
 * own rules file or passed in, and each with a fixed title. The visibility one also keeps an
 * editable row per visibility rule. Rows are built from RulesData.Data on first read and rebuilt
 * after defaults are loaded or the folder changes. On Save the rows are written back into
 * RulesData before it is saved.
 */
using System.Collections.ObjectModel;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Options.ViewModels
{
	public class ImplementationRuleOptionsViewModel : RuleOptionsViewModel<ImplementationRuleData>
	{
		public ImplementationRuleOptionsViewModel()
			: base(RulesHelper.ImplementationRulesFileName)
		{
			Title = "Implementation Rules";
		}

		public ImplementationRuleOptionsViewModel(RulesData<ImplementationRuleData> implementationRulesData)
			: base(implementationRulesData)
		{
			Title = "Implementation Rules";
		}
	}

	public class NameRuleOptionsViewModel : RuleOptionsViewModel<NameRuleData>
	{
		public NameRuleOptionsViewModel()
			: base(RulesHelper.NameRulesFileName)
		{
			Title = "Name Rules";
		}

		public NameRuleOptionsViewModel(RulesData<NameRuleData> nameRulesData)
			: base(nameRulesData)
		{
			Title = "Name Rules";
		}
	}

	public class VisibilityRuleOptionsViewModel : RuleOptionsViewModel<VisibilityRuleData>
	{
		/// <summary>
		/// Null until VisibilityViewModels is first read; the overrides below use this field to
		/// tell whether rows exist yet.
		/// </summary>
		private ObservableCollection<VisibilityViewModel> m_VisibilityViewModels;

		public VisibilityRuleOptionsViewModel()
			: base(RulesHelper.VisibilityRulesFileName)
		{
			Title = "Visibility Rules";
		}

		public VisibilityRuleOptionsViewModel(RulesData<VisibilityRuleData> visibilityRulesData)
			: base(visibilityRulesData)
		{
			Title = "Visibility Rules";
		}

		public ObservableCollection<VisibilityViewModel> VisibilityViewModels
		{
			get
			{
				if(m_VisibilityViewModels == null)
				{
					m_VisibilityViewModels = new ObservableCollection<VisibilityViewModel>();
					InitializeVisibilityViewModels(m_VisibilityViewModels);
				}
				return m_VisibilityViewModels;
			}
		}

		protected override void LoadDefaults()
		{
			base.LoadDefaults();
			// Rows are rebuilt only when they already exist; otherwise the lazy getter builds them
			// later from the reset data.
			if(m_VisibilityViewModels != null)
			{
				InitializeVisibilityViewModels(VisibilityViewModels);
			}
		}

		protected override string ChangeGlobalRuleFileLocation(string newGlobalFolderPath)
		{
			string newLocalFilePath = base.ChangeGlobalRuleFileLocation(newGlobalFolderPath);
			// The rows are rebuilt from the new folder's rules, as after LoadDefaults.
			if(m_VisibilityViewModels != null)
			{
				InitializeVisibilityViewModels(m_VisibilityViewModels);
			}
			return newLocalFilePath;
		}

		protected override void Save()
		{
			// Without rows nothing is written, since the base Save is not called either.
			if(m_VisibilityViewModels == null)
			{
				return;
			}
			// The rule list is replaced wholesale by one entry per row, in row order, so the saved
			// rules come only from the rows.
			RulesData.Data.Clear();
			foreach(var visibilityViewModel in VisibilityViewModels)
			{
				var visibilityRuleData = new VisibilityRuleData
				{
					CodeType = visibilityViewModel.CodeType,
					AllowedVisibility = visibilityViewModel.AllowedVisibility
				};
				RulesData.Data.Add(visibilityRuleData);
			}
			RulesData.Save();
		}

		private void InitializeVisibilityViewModels(ObservableCollection<VisibilityViewModel> visibilityViewModels)
		{
			// Clearing first keeps exactly one row per rule when this runs again on the same
			// collection.
			visibilityViewModels.Clear();
			foreach(var visibilityRule in RulesData.Data)
			{
				var visibilityViewModel = new VisibilityViewModel(visibilityRule.CodeType, visibilityRule.AllowedVisibility);
				visibilityViewModels.Add(visibilityViewModel);
			}
		}
	}
}
