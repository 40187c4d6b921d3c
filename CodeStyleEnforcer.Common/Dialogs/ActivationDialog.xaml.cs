/*
 * A draggable window that chooses where rules are kept, starting from the global setting. Yes
 * stores the choice in both local and global settings and closes with a true result; No stores it
 * only globally and closes with false. Bindings see RulesLocation changes through the explicit
 * INotifyPropertyChanged event, which routes through a protected virtual event.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

using Jalmera.Galritix.CodeStyleEnforcer.Common.Settings;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Dialogs
{
	/// <summary>
	/// Interaction logic for ActivationDialog.xaml
	/// </summary>
	public partial class ActivationDialog : Window, INotifyPropertyChanged
	{
		private PropertyChangedEventHandler m_PropertyChanged;
		private RulesLocation m_RulesLocation;

		public ActivationDialog()
		{
			InitializeComponent();

			RulesLocation = GlobalSettings.Instance.RulesLocation.Value;
		}

		public RulesLocation RulesLocation
		{
			get { return m_RulesLocation; }
			set
			{
				// Assigning the current value raises no change notification.
				if (m_RulesLocation == value)
					return;

				m_RulesLocation = value;
				FirePropertyChanged("RulesLocation");
			}
		}

		/// <summary>
		/// Lets the user move the window by dragging anywhere on it.
		/// </summary>
		private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}

		private void OnYes(object sender, RoutedEventArgs e)
		{
			SaveRulesLocation(saveLocalSettings: true);
			DialogResult = true;
			Close();
		}

		private void OnNo(object sender, RoutedEventArgs e)
		{
			// No stores the location only in the global settings, then closes with a false dialog
			// result.
			SaveRulesLocation(saveLocalSettings: false);
			DialogResult = false;
			Close();
		}

		private void SaveRulesLocation(bool saveLocalSettings)
		{
			// Local settings are written and saved before the global ones.
			if (saveLocalSettings)
			{
				LocalSettings.Instance.RulesLocation = RulesLocation;
				LocalSettings.Instance.Save();
			}

			GlobalSettings.Instance.RulesLocation = RulesLocation;
			GlobalSettings.Instance.Save();
		}

		protected virtual void FirePropertyChanged(string propertyName)
		{
			if (m_PropertyChanged != null)
				m_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Custom accessors store handlers in m_PropertyChanged, which FirePropertyChanged invokes.
		/// </summary>
		protected virtual event PropertyChangedEventHandler PropertyChanged
		{
			add { m_PropertyChanged += value; }
			remove { m_PropertyChanged -= value; }
		}

		#region INotifyPropertyChanged implementation

		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add { PropertyChanged += value; }
			remove { PropertyChanged -= value; }
		}

		#endregion
	}
}
