/*
 * A base class that raises PropertyChanged with names taken from lambda expressions instead of
 * string literals. All of its members forward to a helper created on first use, which owns the
 * event and sends the owning object as sender. Setters call SetAndFirePropertyChanged to assign
 * and notify in one step.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Data
{
	public class NotifyPropertyChanged : INotifyPropertyChanged
	{
		private NotifyPropertyChangedHelper m_NotifyPropertyChangedHelper;
		/// <summary>
		/// Created lazily with this as owner, so events report the derived object as sender.
		/// </summary>
		private NotifyPropertyChangedHelper NotifyPropertyChangedHelper
		{
			get
			{
				if (m_NotifyPropertyChangedHelper == null)
					m_NotifyPropertyChangedHelper = new NotifyPropertyChangedHelper(this);

				return m_NotifyPropertyChangedHelper;
			}
		}

		public void SetAndFirePropertyChanged<T, U>(Expression<Func<T>> propertyExpression, ref U oldValue, U newValue)
			where U : class
		{
			NotifyPropertyChangedHelper.SetAndFirePropertyChanged(propertyExpression, ref oldValue, newValue);
		}

		public void FirePropertyChanged<T>(Expression<Func<T>> propertyExpression)
		{
			NotifyPropertyChangedHelper.FirePropertyChanged(propertyExpression);
		}

		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add { NotifyPropertyChangedHelper.PropertyChanged += value; }
			remove { NotifyPropertyChangedHelper.PropertyChanged -= value; }
		}
	}

	public class NotifyPropertyChangedHelper
	{
		private object m_Owner;
		public NotifyPropertyChangedHelper(object owner)
		{
			m_Owner = owner;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Limited to reference types. Nothing happens when both values are null or the old one
		/// Equals the new one. For example, old "a" and new "a" raise nothing, while old null and
		/// new "a" assign and fire.
		/// </summary>
		public void SetAndFirePropertyChanged<T, U>(Expression<Func<T>> propertyExpression, ref U oldValue, U newValue)
			where U : class
		{
			if (oldValue == null && newValue == null)
				return;

			if (oldValue != null && oldValue.Equals(newValue))
				return;

			oldValue = newValue;
			FirePropertyChanged(propertyExpression);
		}

		public void FirePropertyChanged<T>(Expression<Func<T>> propertyExpression)
		{
			// Only a body like () => Name yields a name; any other expression shape fires nothing,
			// silently.
			if (propertyExpression.Body.NodeType != ExpressionType.MemberAccess)
				return;

			var expression = (MemberExpression)propertyExpression.Body;
			string propertyName = expression.Member.Name;

			FirePropertyChanged(m_Owner, propertyName);
		}

		private void FirePropertyChanged(object owner, string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(owner, new PropertyChangedEventArgs(propertyName));
		}
	}
}
