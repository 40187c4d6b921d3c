/*
 * A WPF value converter between values of one enum type and display strings. Type must be set
 * before the first conversion. The first call to Convert, ConvertBack or DisplayTexts builds a
 * forward table and a reverse table by reflection, and they are never rebuilt. Later changes to
 * Type or OverriddenDisplayEntries therefore have no effect. Text comes from a
 * DisplayTextAttribute, otherwise from a matching override entry, otherwise from the member name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Markup;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Attributes;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Converters
{
	/// <summary>
	/// Lets XAML child elements fill OverriddenDisplayEntries directly.
	/// </summary>
	[ContentProperty("OverriddenDisplayEntries")]
	public class EnumDisplayTextConverter : IValueConverter
	{
		private Type m_Type;
		private IDictionary m_DisplayValues;
		private IDictionary m_ReverseValues;
		private List<EnumDisplayEntry> m_OverriddenDisplayEntries;
		private bool m_IsInitialized;
		public EnumDisplayTextConverter()
		{
		}

		public EnumDisplayTextConverter(Type type)
		{
			Type = type;
		}

		#region Properties

		public Type Type
		{
			get { return m_Type; }
			set
			{
				// Rejects non-enum types with ArgumentException.
				if (value.IsEnum == false)
					throw new ArgumentException("parameter is not an Enumermated type", "value");

				m_Type = value;
			}
		}

		public ReadOnlyCollection<string> DisplayTexts
		{
			get
			{
				Initialize();

				// The cast works because the forward table is a Dictionary of enum to string,
				// whose value collection is an IEnumerable<string>.
				return new List<string>((IEnumerable<string>)m_DisplayValues.Values).AsReadOnly();
			}
		}

		private void Initialize()
		{
			if (m_IsInitialized)
				return;

			// The flag is set before building, so the tables are built at most once per instance.
			m_IsInitialized = true;

			// The tables are typed on the enum at run time, so their keys must be boxed values of
			// m_Type.
			Type displayValuesType = typeof(Dictionary<,>).MakeGenericType(m_Type, typeof(string));
			m_DisplayValues = (IDictionary)Activator.CreateInstance(displayValuesType);

			Type reverseValuesType = typeof(Dictionary<,>).MakeGenericType(typeof(string), m_Type);
			m_ReverseValues = (IDictionary)Activator.CreateInstance(reverseValuesType);

			// Public static fields of an enum type are its members, so each loop pass handles one
			// member.
			FieldInfo[] fields = m_Type.GetFields(BindingFlags.Static | BindingFlags.Public);

			foreach (FieldInfo field in fields)
			{
				// Only the first DisplayTextAttribute on a member is read.
				DisplayTextAttribute[] attribute = (DisplayTextAttribute[])field.GetCustomAttributes(typeof(DisplayTextAttribute), false);

				if (IsVisible(attribute) == false)
					continue;

				string displayTextValue = GetDisplayTextValue(attribute);

				object enumValue = field.GetValue(null);

				// The plain name is the fallback only without override entries; with them the
				// override lookup gives an entry's text, or null for an invisible entry, or the name.
				if (string.IsNullOrEmpty(displayTextValue) && OverriddenDisplayEntries.Count == 0)
					displayTextValue = enumValue.ToString();

				if (string.IsNullOrEmpty(displayTextValue))
					displayTextValue = GetOverriddenDisplayTextValue(enumValue);

				// Members whose text ends up null or empty are left out of both tables. Two
				// members with the same text, or two names with the same value, make Add throw
				// ArgumentException.
				if (!string.IsNullOrEmpty(displayTextValue))
				{
					m_DisplayValues.Add(enumValue, displayTextValue);
					m_ReverseValues.Add(displayTextValue, enumValue);
				}
			}
		}

		private bool IsVisible(DisplayTextAttribute[] attribute)
		{
			if (attribute.Length == 0)
				return true;

			DisplayTextAttribute displayTextAttribute = attribute[0];
			return displayTextAttribute.IsVisible;
		}

		private string GetDisplayTextValue(DisplayTextAttribute[] attribute)
		{
			if (attribute.Length == 0)
				return null;

			DisplayTextAttribute displayTextAttribute = attribute[0];
			return displayTextAttribute.Value;
		}

		private string GetOverriddenDisplayTextValue(object enumValue)
		{
			if (m_OverriddenDisplayEntries != null && m_OverriddenDisplayEntries.Count > 0)
			{
				EnumDisplayEntry displayEntry = m_OverriddenDisplayEntries.Find((EnumDisplayEntry entry) =>
				{
					// Each entry's EnumValue is parsed against m_Type for every lookup; a string
					// Enum.Parse cannot read makes it throw ArgumentException.
					object value = Enum.Parse(m_Type, entry.EnumValue);
					return enumValue.Equals(value);
				});

				if (displayEntry != null)
				{
					if (displayEntry.IsVisible == false)
						return null;

					return displayEntry.DisplayText;
				}
			}

			// With no matching entry, the member name is used. For example, Field is shown as
			// "Field".
			return Enum.GetName(Type, enumValue);
		}

		public List<EnumDisplayEntry> OverriddenDisplayEntries
		{
			get
			{
				if (m_OverriddenDisplayEntries == null)
					m_OverriddenDisplayEntries = new List<EnumDisplayEntry>();

				return m_OverriddenDisplayEntries;
			}
		}

		#endregion

		#region Overriden methods

		protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Initialize();
			// The non-generic dictionary indexer returns null for a value absent from the table,
			// such as a hidden member.
			return m_DisplayValues[value];
		}

		protected virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Initialize();
			return m_ReverseValues[value];
		}
		#endregion

		#region IValueConverter implementation

		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Convert(value, targetType, parameter, culture);
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ConvertBack(value, targetType, parameter, culture);
		}
		#endregion
	}

	/// <summary>
	/// One XAML-declared override: an enum member name, its display text, and whether it is shown
	/// at all.
	/// </summary>
	public class EnumDisplayEntry
	{
		/// <summary>
		/// IsVisible starts true here; the DefaultValue attributes only inform designers and
		/// serializers.
		/// </summary>
		public EnumDisplayEntry()
		{
			IsVisible = true;
		}

		public string EnumValue { get; set; }

		[System.ComponentModel.DefaultValue("")]
		public string DisplayText { get; set; }

		[System.ComponentModel.DefaultValue(true)]
		public bool IsVisible { get; set; }
	}
}
