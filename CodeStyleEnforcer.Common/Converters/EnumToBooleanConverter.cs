/*
 * Binds an enum property to a boolean control such as a radio button, with the enum member to test
 * passed as the converter parameter. Convert gives true when the value and the parameter have the
 * same member name. ConvertBack returns the parameter only for true and otherwise UnsetValue, so
 * unchecking leaves the source unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Converters
{
	public class EnumToBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (targetType != typeof(bool?) && targetType != typeof(bool))
				return DependencyProperty.UnsetValue;
			else
			{
				// Values are compared by member name, not by type or number.
				string enumValue = Enum.GetName(value.GetType(), value);
				string parameterValue = Enum.GetName(parameter.GetType(), parameter);

				return enumValue == parameterValue;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only target types deriving from Enum are accepted; any other target gets UnsetValue.
			if (!targetType.IsSubclassOf(typeof(Enum)))
				return DependencyProperty.UnsetValue;
			else
			{
				if (value is bool? && ((bool?)value).GetValueOrDefault() == true)
					return parameter;

				if (value is bool && (bool)value == true)
					return parameter;

				return DependencyProperty.UnsetValue;
			}
		}
	}
}
