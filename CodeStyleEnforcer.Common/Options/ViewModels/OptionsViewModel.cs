/*
 * Backs the options dialog by holding one view model per rule set and exposing commands that save
 * or reset each of them in list order. The rule list is either passed in or, on the first read of
 * RuleOptions, filled with the name, visibility and implementation rule view models.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Commands;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Options.ViewModels
{
	public class OptionsViewModel
	{
		private ObservableCollection<IRuleOptionsViewModel<RuleData>> m_RuleOptions;

		/// <summary>
		/// Both constructors run this one, so the commands always exist; they call Save and
		/// LoadDefaults on this instance.
		/// </summary>
		public OptionsViewModel()
		{
			Title = "Code Style Enforcer Properties";
			SaveCommand = new DelegateCommand(() => Save());
			LoadDefaultsCommand = new DelegateCommand(() => LoadDefaults());
		}

		public OptionsViewModel(ObservableCollection<IRuleOptionsViewModel<RuleData>> ruleOptions)
			: this()
		{
			m_RuleOptions = ruleOptions;
		}

		public string Title { get; set; }

		public ObservableCollection<IRuleOptionsViewModel<RuleData>> RuleOptions
		{
			get
			{
				// Reached only when no list was passed to the constructor.
				if(m_RuleOptions == null)
				{
					m_RuleOptions = new ObservableCollection<IRuleOptionsViewModel<RuleData>>
					{
						new NameRuleOptionsViewModel(),
						new VisibilityRuleOptionsViewModel(),
						new ImplementationRuleOptionsViewModel()
					};
				}
				return m_RuleOptions;
			}
		}

		public ICommand SaveCommand { get; private set; }
		public ICommand LoadDefaultsCommand { get; private set; }
		public string OKText { get; set; }
		public string CancelText { get; set; }

		public void Save()
		{
			// An UnauthorizedAccessException from any rule set ends the loop there, so later rule
			// sets are not saved, and the user sees a message box instead of an exception.
			try
			{
				foreach(var ruleOptionViewModel in RuleOptions)
				{
					ruleOptionViewModel.Save();
				}
			}
			catch(UnauthorizedAccessException)
			{
				System.Windows.MessageBox.Show("Unable to save settings.", "Unauthorized File Access", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
			}
		}

		public void LoadDefaults()
		{
			foreach(var ruleOptionViewModel in RuleOptions)
			{
				ruleOptionViewModel.LoadDefaults();
			}
		}
	}
}
