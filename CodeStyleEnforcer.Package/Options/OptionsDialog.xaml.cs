/*
 * A WPF window that edits rule options through an OptionsViewModel set as its data context, and
 * closes with a dialog result chosen by which button was clicked.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Jalmera.Galritix.CodeStyleEnforcer.Common;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Options.ViewModels;

namespace Jalmera.Galritix.CodeStyleEnforcer.Package.Options
{
	/// <summary>
	/// Interaction logic for OptionsDialog.xaml
	/// </summary>
	public partial class OptionsDialog : Window
	{
		private OptionsViewModel m_OptionsViewModel;

		public OptionsDialog() :
			this(null)
		{

		}
		public OptionsDialog(ObservableCollection<IRuleOptionsViewModel<RuleData>> ruleOptions)
		{
			this.m_OptionsViewModel = new OptionsViewModel(ruleOptions)
			{
				OKText = "OK",
				CancelText = "Cancel"
			};

			// The view model is assigned before InitializeComponent so the XAML bindings see it
			// from the start.
			this.DataContext = m_OptionsViewModel;
			InitializeComponent();
		}

		/// <summary>
		/// Clicks not raised by a Button are ignored; the cancel button yields false, the default
		/// button true.
		/// </summary>
		private void OnClick(object sender, RoutedEventArgs e)
		{
			var button = e.OriginalSource as Button;
			if (button == null)
				return;

			if (button.IsCancel)
			{
				this.DialogResult = false;
				this.Close();
			}

			if (button.IsDefault)
			{
				this.DialogResult = true;
				this.Close();
			}
		}

	}
}
