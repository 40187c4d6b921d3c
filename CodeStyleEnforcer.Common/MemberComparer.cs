/*
 * Decides whether two code members match by comparing, in turn, their names with any interface
 * prefix stripped, their return types and their parameter lists. CompareMembers stops at the first
 * check that fails. The type check compares type names first and falls back to TypeComparer only
 * when they differ. The parameter check returns early when neither member has parameters and
 * otherwise hands both members to SignatureHelper.
 */
using System;
using DevExpress.CodeRush.StructuralParser;
using DevExpress.CodeRush.StructuralParser.CodeAnalysis;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
	public static class MemberComparer
	{
		/// <summary>
		/// Used as the return type name for members that carry no type, so two untyped members
		/// compare equal.
		/// </summary>
		private const string VoidTypeName = "void";

		public static bool CompareMembers(ISourceTreeResolver resolver, IMemberElement first, IMemberElement second)
		{
			if(!CompareNames(first, second))
			{
				return false;
			}
			if(!CompareReturnTypes(resolver, first, second))
			{
				return false;
			}
			if(!CompareParameters(resolver, first, second))
			{
				return false;
			}
			return true;
		}

		public static bool CompareNames(IMemberElement first, IMemberElement second)
		{
			var firstName = TrimInterfaceFromName(first.Name);
			var secondName = TrimInterfaceFromName(second.Name);
			if(firstName == secondName)
			{
				return true;
			}
			return false;
		}

		public static bool CompareReturnTypes(ISourceTreeResolver resolver, IMemberElement first, IMemberElement second)
		{
			// A member that is not IHasType, or whose Type is null, counts as "void", so it
			// matches a member whose type name is "void".
			var firstReturnType = VoidTypeName;
			var secondReturnType = VoidTypeName;
			var firstTypeHolder = first as IHasType;
			if(firstTypeHolder != null && firstTypeHolder.Type != null)
			{
				firstReturnType = firstTypeHolder.Type.Name;
			}
			var secondTypeHolder = second as IHasType;
			if(secondTypeHolder != null && secondTypeHolder.Type != null)
			{
				secondReturnType = secondTypeHolder.Type.Name;
			}
			if(firstReturnType == secondReturnType)
			{
				return true;
			}
			// Names differ, e.g. "List" and "IList", so the decision passes to TypeComparer, which
			// is given the two members themselves.
			return CompareTypes(resolver, first, second);
		}

		public static bool CompareParameters(ISourceTreeResolver resolver, IMemberElement first, IMemberElement second)
		{
			var firstParameterCount = 0;
			var secondParameterCount = 0;
			var firstWithParameters = first as IWithParameters;
			if(firstWithParameters != null)
			{
				firstParameterCount = firstWithParameters.Parameters.Count;
			}
			var secondWithParameters = second as IWithParameters;
			if(secondWithParameters != null)
			{
				secondParameterCount = secondWithParameters.Parameters.Count;
			}
			// Members that are not IWithParameters count as having none; two such members, or two
			// with empty lists, match without calling SignatureHelper.
			if(firstParameterCount == 0 && secondParameterCount == 0)
			{
				return true;
			}
			return SignatureHelper.SignaturesMatch(resolver, firstWithParameters, secondWithParameters);
		}

		private static bool CompareTypes(ISourceTreeResolver resolver, IElement first, IElement second)
		{
			return TypeComparer.TypesAreEqual(resolver, first, second);
		}

		public static string TrimInterfaceFromName(string memberName)
		{
			// Null and empty names both become empty, so they compare equal to each other.
			if(String.IsNullOrEmpty(memberName))
			{
				return String.Empty;
			}
			// Only the text after the last period is kept: "IDisposable.Dispose" and
			// "System.IDisposable.Dispose" both give "Dispose". A period at index 0 is not treated
			// as a separator, so ".Dispose" is kept whole.
			var lastPeriodIndex = memberName.LastIndexOf('.');
			if(lastPeriodIndex > 0)
			{
				return memberName.Substring(lastPeriodIndex + 1);
			}
			return memberName;
		}
	}
}
