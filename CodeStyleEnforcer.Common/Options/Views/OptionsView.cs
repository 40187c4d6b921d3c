/*
 * Content control whose static constructor makes WPF look up its default style by the OptionsView
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Options.Views
{
	public class OptionsView : ContentControl
	{
		static OptionsView()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(OptionsView), new FrameworkPropertyMetadata(typeof(OptionsView)));
		}
	}
}
