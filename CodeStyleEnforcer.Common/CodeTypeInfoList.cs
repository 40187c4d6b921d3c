/*
 * Builds a list with one entry for every CodeTypes value except None. Each entry carries its
 * display text, and the list is sorted alphabetically by that text.
 */
using System;
using System.Collections.Generic;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
	public class CodeTypeInfoList : List<CodeTypeInfo>
	{
		public CodeTypeInfoList()
		{
			CodeTypes[] codeTypes = (CodeTypes[])Enum.GetValues(typeof(CodeTypes));
			foreach (CodeTypes codeType in codeTypes)
			{
				if (codeType == CodeTypes.None)
					continue;

				CodeTypeInfo codeTypeInfo = new CodeTypeInfo(codeType);
				Add(codeTypeInfo);
			}

			// Sort uses CodeTypeInfo's CompareTo, so "Attribute" comes before "Class" whatever the
			// enum order.
			Sort();
		}
	}

	public class CodeTypeInfo : IComparable<CodeTypeInfo>
	{
		private CodeTypes m_CodeType;
		private string m_Description;
		public CodeTypeInfo(CodeTypes codeType)
		{
			m_CodeType = codeType;
			// The description is computed once here from the starting code type.
			m_Description = CodeTypeFactory.GetDescription(m_CodeType);
		}

		public CodeTypes CodeType
		{
			get { return m_CodeType; }
			set { m_CodeType = value; }
		}

		public string Description
		{
			get { return m_Description; }
		}

		#region IComparable<CodeTypeInfo> implementation

		int IComparable<CodeTypeInfo>.CompareTo(CodeTypeInfo codeTypeInfo)
		{
			// string.Compare uses current-culture comparison of the two descriptions.
			return string.Compare(Description, codeTypeInfo.Description);
		}

		#endregion
	}
}
