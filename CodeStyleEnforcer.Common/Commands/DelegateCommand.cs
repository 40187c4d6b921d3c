/*
 * An ICommand built from an Action and an optional Func<bool>. Without the predicate the command
 * always reports that it can execute. Bound controls re-query CanExecute only after
 * FireCanExecuteChanged raises the event.
 */
using System;
using System.Windows.Input;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Commands
{
	public class DelegateCommand : ICommand
	{
		private readonly Func<bool> m_CanExecute;
		private readonly Action m_Execute;
		private EventHandler m_CanExecuteChanged;

		public DelegateCommand(Action execute) : this(execute, null)
		{
		}

		public DelegateCommand(Action execute, Func<bool> canExecute)
		{
			m_Execute = execute;
			m_CanExecute = canExecute;
		}

		#region Overriden methods

		protected virtual bool CanExecute(object parameter)
		{
			if (m_CanExecute == null)
				return true;
			else
				return m_CanExecute();
		}

		/// <summary>
		/// The command parameter is ignored; the stored action takes none.
		/// </summary>
		protected virtual void Execute(object parameter)
		{
			m_Execute();
		}

		#endregion

		#region Extended methods

		/// <summary>
		/// Raises CanExecuteChanged with this command as sender, if any handler is attached.
		/// </summary>
		public void FireCanExecuteChanged()
		{
			if (m_CanExecuteChanged != null)
				m_CanExecuteChanged(this, EventArgs.Empty);
		}

		#endregion

		#region ICommand implementation

		bool ICommand.CanExecute(object parameter)
		{
			return CanExecute(parameter);
		}

		event EventHandler ICommand.CanExecuteChanged
		{
			add
			{
				m_CanExecuteChanged += value;
			}
			remove
			{
				m_CanExecuteChanged -= value;
			}
		}

		void ICommand.Execute(object parameter)
		{
			Execute(parameter);
		}
		#endregion
	}
}
