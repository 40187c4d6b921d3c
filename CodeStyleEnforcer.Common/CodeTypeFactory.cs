/*
 * Classifies a parsed CodeRush language element into a naming category by testing its runtime type
 * in a fixed order, then refining by flags such as const, readonly, visibility or constructor.
 * GetDescription turns each category into display text, which CodeTypeInfo uses for both display
 * and sorting. Elements that match no test give None, which describes as an empty string.
 */
using DevExpress.CodeRush.StructuralParser;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
	public static class CodeTypeFactory
	{
		public static CodeTypes GetCodeType(LanguageElement languageElement)
		{
			if (languageElement is Variable)
			{
				Variable variable = (Variable)languageElement;

				// Const is tested before readonly, so a field with both flags is a ConstantField.
				if (variable.IsField)
				{
					if (variable.IsConst)
						return CodeTypes.ConstantField;
					else if (variable.IsReadOnly)
					{
						// Only Published or Public readonly fields count as ReadonlyField;
						// protected, internal or private ones all become PrivateReadonlyField.
						if (variable.Visibility == MemberVisibility.Published || variable.Visibility == MemberVisibility.Public)
							return CodeTypes.ReadonlyField;
						else
							return CodeTypes.PrivateReadonlyField;
					}
					else
						return CodeTypes.Field;
				}
				else if (variable.IsLocal)
					return CodeTypes.Variable;
			}

			// A Variable that is neither a field nor a local does not return above and goes on
			// through the remaining type tests.
			if (languageElement is Param)
				return CodeTypes.Parameter;

			if (languageElement is Event)
				return CodeTypes.Event;

			if (languageElement is Property)
			{
				Property property = (Property)languageElement;

				if (property.IsIndexed)
					return CodeTypes.Indexer;
				else
					return CodeTypes.Property;
			}

			if (languageElement is Method)
			{
				Method method = (Method)languageElement;

				// The first true flag wins. For example, a constructor is never reported as an
				// event handler, and an operator overload is decided before the cast checks.
				if (method.IsConstructor)
					return CodeTypes.Constructor;
				else if (method.IsDestructor)
					return CodeTypes.Destructor;
				else if (method.OverloadsOperator != OperatorType.None)
					return CodeTypes.OperatorOverload;
				else if (method.IsImplicitCast)
					return CodeTypes.ImplicitCastOperator;
				else if (method.IsExplicitCast)
					return CodeTypes.ExplicitCastOperator;
				else if (method.IsEventHandler())
					return CodeTypes.EventHandler;
				else
					return CodeTypes.Method;
			}

			if (languageElement is Interface)
				return CodeTypes.Interface;

			if (languageElement is Struct)
				return CodeTypes.Structure;

			if (languageElement is Class)
			{
				Class @class = (Class)languageElement;

				ITypeElement[] baseTypes = @class.GetBaseTypes();

				// Bases that are the class itself are skipped. For each base, Exception is tested
				// before Attribute, and the first base that matches either decides the category.
				foreach (ITypeElement baseType in baseTypes)
				{
					if (baseType.Is(@class))
						continue;

					if (baseType.Is(typeof(System.Exception)))
						return CodeTypes.Exception;

					if (baseType.Is(typeof(System.Attribute)))
						return CodeTypes.Attribute;
				}

				// A class with no base matching Exception or Attribute is a plain Class.
				return CodeTypes.Class;
			}

			if (languageElement is Enumeration)
				return CodeTypes.Enumeration;

			if (languageElement is EnumElement)
				return CodeTypes.EnumerationValue;

			if (languageElement is DelegateDefinition)
				return CodeTypes.Delegate;

			return CodeTypes.None;
		}

		/// <summary>
		/// None and any value without a case both give string.Empty.
		/// </summary>
		public static string GetDescription(CodeTypes codeType)
		{
			switch (codeType)
			{
				case CodeTypes.None:
					return string.Empty;

				case CodeTypes.Field:
					return "Field";

				case CodeTypes.ConstantField:
					return "Constant field";

				case CodeTypes.ReadonlyField:
					return "Readonly field";

				case CodeTypes.PrivateReadonlyField:
					return "Private readonly field";

				case CodeTypes.Variable:
					return "Variable";

				case CodeTypes.Parameter:
					return "Parameter";

				case CodeTypes.Event:
					return "Event";

				case CodeTypes.Property:
					return "Property";

				case CodeTypes.Indexer:
					return "Indexer";

				case CodeTypes.Constructor:
					return "Constructor";

				case CodeTypes.Destructor:
					return "Destructor";

				case CodeTypes.Method:
					return "Method";

				case CodeTypes.EventHandler:
					return "Event handler";

				case CodeTypes.OperatorOverload:
					return "Operator overload";

				case CodeTypes.ImplicitCastOperator:
					return "Implicit cast operator";

				case CodeTypes.ExplicitCastOperator:
					return "Explicit cast operator";

				case CodeTypes.Structure:
					return "Structure";

				case CodeTypes.Interface:
					return "Interface";

				case CodeTypes.Class:
					return "Class";

				case CodeTypes.Enumeration:
					return "Enumeration";

				case CodeTypes.EnumerationValue:
					return "Enumeration value";

				case CodeTypes.Delegate:
					return "Delegate";

				case CodeTypes.Exception:
					return "Exception";

				case CodeTypes.Attribute:
					return "Attribute";

				default:
					return string.Empty;
			}
		}
	}
}
