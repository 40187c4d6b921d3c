using System.Windows.Controls;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Options.Views
{
	/// <summary>
	/// Interaction logic for VisibilityRulePropertyPage.xaml
	/// </summary>
	public partial class VisibilityRulePropertyPage : UserControl
	{
		/// <summary>
		/// Code-behind that only loads the XAML for the visibility rules page.
		/// </summary>
		public VisibilityRulePropertyPage()
		{
			InitializeComponent();
		}
	}
}
