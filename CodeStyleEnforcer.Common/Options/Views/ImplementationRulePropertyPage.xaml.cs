/*
 * Code-behind for a WPF user control; its constructor loads the layout declared in the matching
 * XAML.
 */
using System.Windows.Controls;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Options.Views
{
	/// <summary>
	/// Interaction logic for ImplementationRulePropertyPage.xaml
	/// </summary>
	public partial class ImplementationRulePropertyPage : UserControl
	{
		public ImplementationRulePropertyPage()
		{
			InitializeComponent();
		}
	}
}
