using System.Windows.Controls;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Options.Views
{
	/// <summary>
	/// Interaction logic for NameRulePropertyPage.xaml
	/// </summary>
	public partial class NameRulePropertyPage : UserControl
	{
		/// <summary>
		/// Code-behind that only loads the XAML for the name rules page.
		/// </summary>
		public NameRulePropertyPage()
		{
			InitializeComponent();
		}
	}
}
