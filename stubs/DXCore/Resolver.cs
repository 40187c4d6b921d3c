// Stand-in for DXCore's resolver, signature and type comparison services, answering from Roslyn's semantic model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;

namespace DevExpress.CodeRush.StructuralParser
{
    public class ResolverOptions
    {
        // When false, ResolveBaseTypes returns only types declared in the solution's source.
        public bool SearchInAssemblies { get; set; }
    }

    public interface ISourceTreeResolver
    {
        ResolverOptions Options { get; }

        ITypeElement[] ResolveBaseTypes(Class aClass);
    }

    public static class ParserServices
    {
        // Null while no solution is open.
        public static ISourceTreeResolver SourceTreeResolver { get; internal set; }
    }

    internal sealed class SourceTreeResolver : ISourceTreeResolver
    {
        private readonly ResolverOptions m_Options = new ResolverOptions();

        public ResolverOptions Options
        {
            get { return m_Options; }
        }

        public ITypeElement[] ResolveBaseTypes(Class aClass)
        {
            return TypeElements.GetBaseTypes(aClass, m_Options.SearchInAssemblies);
        }
    }

    public static class SignatureHelper
    {
        public static bool SignaturesMatch(ISourceTreeResolver resolver, IWithParameters first, IWithParameters second)
        {
            if (first == null || second == null)
            {
                return false;
            }
            if (TypeElements.TrimInterface(first) != TypeElements.TrimInterface(second))
            {
                return false;
            }
            NodeList firstParameters = first.Parameters;
            NodeList secondParameters = second.Parameters;
            if (firstParameters.Count != secondParameters.Count)
            {
                return false;
            }
            for (int index = 0; index < firstParameters.Count; index++)
            {
                if (!TypeElements.ParametersMatch(firstParameters[index] as Param, secondParameters[index] as Param))
                {
                    return false;
                }
            }
            return true;
        }
    }

    // Semantic helpers shared by the elements, the resolver and the comparers.
    internal static class TypeElements
    {
        private static readonly ITypeElement[] m_NoTypes = new ITypeElement[0];

        // Namespace-qualified, without keywords for special types: System.Object, System.IComparable<N.Foo>.
        private static readonly SymbolDisplayFormat m_FullNameFormat = new SymbolDisplayFormat(
            typeQualificationStyle: SymbolDisplayTypeQualificationStyle.NameAndContainingTypesAndNamespaces,
            genericsOptions: SymbolDisplayGenericsOptions.IncludeTypeParameters);

        public static string FullName(ISymbol symbol)
        {
            return symbol.ToDisplayString(m_FullNameFormat);
        }

        public static ISymbol SymbolOf(object element)
        {
            LanguageElement languageElement = element as LanguageElement;
            if (languageElement != null)
            {
                return languageElement.Symbol;
            }
            SymbolElement symbolElement = element as SymbolElement;
            return symbolElement != null ? symbolElement.Symbol : null;
        }

        public static ITypeElement[] GetBaseTypes(Class aClass, bool includeAssemblies)
        {
            INamedTypeSymbol type = aClass == null ? null : aClass.Symbol as INamedTypeSymbol;
            if (type == null || aClass.Context == null)
            {
                return m_NoTypes;
            }
            ParsedSolution solution = aClass.Context.Solution;
            return BaseClasses(type)
                .Concat(type.AllInterfaces)
                .Where(baseType => baseType.TypeKind != TypeKind.Error)
                .Where(baseType => includeAssemblies || baseType.DeclaringSyntaxReferences.Length > 0)
                .Select(solution.ToTypeElement)
                .ToArray();
        }

        private static IEnumerable<INamedTypeSymbol> BaseClasses(ITypeSymbol type)
        {
            for (INamedTypeSymbol baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
            {
                yield return baseType;
            }
        }

        private static IEnumerable<ITypeSymbol> SelfAndBaseTypes(ITypeSymbol type)
        {
            return new[] { type }.Concat(BaseClasses(type)).Concat(type.AllInterfaces);
        }

        public static bool Is(ITypeSymbol type, ITypeElement other)
        {
            ITypeSymbol target = SymbolOf(other) as ITypeSymbol;
            if (type == null || target == null)
            {
                return false;
            }
            // A generic definition also matches its constructed types.
            bool isDefinition = SymbolEqualityComparer.Default.Equals(target, target.OriginalDefinition);
            return SelfAndBaseTypes(type).Any(candidate =>
                SymbolEqualityComparer.Default.Equals(candidate, target)
                || (isDefinition && SymbolEqualityComparer.Default.Equals(candidate.OriginalDefinition, target)));
        }

        public static bool Is(ITypeSymbol type, Type target)
        {
            return type != null && target != null && SelfAndBaseTypes(type).Any(candidate => Matches(candidate, target));
        }

        private static bool Matches(ITypeSymbol symbol, Type type)
        {
            if (type.IsArray)
            {
                IArrayTypeSymbol array = symbol as IArrayTypeSymbol;
                return array != null && array.Rank == type.GetArrayRank() && Matches(array.ElementType, type.GetElementType());
            }
            INamedTypeSymbol named = symbol as INamedTypeSymbol;
            if (named == null)
            {
                return false;
            }
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                Type[] arguments = type.GetGenericArguments();
                if (named.TypeArguments.Length != arguments.Length || MetadataName(named) != type.GetGenericTypeDefinition().FullName)
                {
                    return false;
                }
                return named.TypeArguments.Zip(arguments, Matches).All(match => match);
            }
            return MetadataName(named) == type.FullName;
        }

        // The name System.Type.FullName gives a type definition, e.g. System.Collections.Generic.List`1.
        private static string MetadataName(INamedTypeSymbol type)
        {
            if (type.ContainingType != null)
            {
                return MetadataName(type.ContainingType) + "+" + type.MetadataName;
            }
            if (type.ContainingNamespace == null || type.ContainingNamespace.IsGlobalNamespace)
            {
                return type.MetadataName;
            }
            return type.ContainingNamespace.ToDisplayString() + "." + type.MetadataName;
        }

        public static IEnumerable GetSourceMembers(Interface anInterface)
        {
            INamedTypeSymbol symbol = anInterface.Symbol as INamedTypeSymbol;
            IEnumerable<Class> parts = symbol != null && anInterface.Context != null
                ? anInterface.Context.Solution.GetTypeParts(symbol)
                : new Class[] { anInterface };
            return parts
                .SelectMany(part => part.Nodes.Cast<LanguageElement>())
                .Where(node => node is Method || node is Property || node is Event)
                .ToList();
        }

        public static string TrimInterface(object element)
        {
            IElement named = element as IElement;
            string name = named == null ? null : named.Name;
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }
            int lastPeriod = name.LastIndexOf('.');
            return lastPeriod > 0 ? name.Substring(lastPeriod + 1) : name;
        }

        public static bool ParametersMatch(Param first, Param second)
        {
            if (first == null || second == null)
            {
                return false;
            }
            IParameterSymbol firstSymbol = first.Symbol as IParameterSymbol;
            IParameterSymbol secondSymbol = second.Symbol as IParameterSymbol;
            if (firstSymbol != null && secondSymbol != null)
            {
                return firstSymbol.RefKind == secondSymbol.RefKind && TypesEqual(firstSymbol.Type, secondSymbol.Type);
            }
            return first.Type != null && second.Type != null && first.Type.Name == second.Type.Name;
        }

        // The type of a member: return type, property/field/event/variable/parameter type.
        public static ITypeSymbol GetElementType(object element)
        {
            ISymbol symbol = SymbolOf(element);
            IMethodSymbol method = symbol as IMethodSymbol;
            if (method != null)
            {
                return method.ReturnType;
            }
            IPropertySymbol property = symbol as IPropertySymbol;
            if (property != null)
            {
                return property.Type;
            }
            IFieldSymbol field = symbol as IFieldSymbol;
            if (field != null)
            {
                return field.Type;
            }
            IEventSymbol ev = symbol as IEventSymbol;
            if (ev != null)
            {
                return ev.Type;
            }
            ILocalSymbol local = symbol as ILocalSymbol;
            if (local != null)
            {
                return local.Type;
            }
            IParameterSymbol parameter = symbol as IParameterSymbol;
            if (parameter != null)
            {
                return parameter.Type;
            }
            INamedTypeSymbol type = symbol as INamedTypeSymbol;
            if (type != null && type.DelegateInvokeMethod != null)
            {
                return type.DelegateInvokeMethod.ReturnType;
            }
            return null;
        }

        public static bool TypesEqual(ITypeSymbol first, ITypeSymbol second)
        {
            if (first == null || second == null)
            {
                return false;
            }
            if (SymbolEqualityComparer.Default.Equals(first, second))
            {
                return true;
            }
            if (first.TypeKind == TypeKind.Error || second.TypeKind == TypeKind.Error)
            {
                return first.ToDisplayString() == second.ToDisplayString();
            }
            // Type parameters of two generic methods (an interface method and its implementation)
            // correspond by position.
            ITypeParameterSymbol firstParameter = first as ITypeParameterSymbol;
            ITypeParameterSymbol secondParameter = second as ITypeParameterSymbol;
            if (firstParameter != null && secondParameter != null)
            {
                return firstParameter.TypeParameterKind == TypeParameterKind.Method
                    && secondParameter.TypeParameterKind == TypeParameterKind.Method
                    && firstParameter.Ordinal == secondParameter.Ordinal;
            }
            IArrayTypeSymbol firstArray = first as IArrayTypeSymbol;
            IArrayTypeSymbol secondArray = second as IArrayTypeSymbol;
            if (firstArray != null && secondArray != null)
            {
                return firstArray.Rank == secondArray.Rank && TypesEqual(firstArray.ElementType, secondArray.ElementType);
            }
            INamedTypeSymbol firstNamed = first as INamedTypeSymbol;
            INamedTypeSymbol secondNamed = second as INamedTypeSymbol;
            if (firstNamed != null && secondNamed != null && firstNamed.IsGenericType
                && SymbolEqualityComparer.Default.Equals(firstNamed.OriginalDefinition, secondNamed.OriginalDefinition))
            {
                return firstNamed.TypeArguments.Zip(secondNamed.TypeArguments, TypesEqual).All(match => match);
            }
            return false;
        }

        public static bool IsObjectParameter(Param parameter)
        {
            ITypeSymbol type = GetElementType(parameter);
            if (type != null && type.TypeKind != TypeKind.Error)
            {
                return type.SpecialType == SpecialType.System_Object;
            }
            string name = parameter.Type == null ? null : parameter.Type.Name;
            return name == "object" || name == "Object" || name == "System.Object";
        }

        public static bool IsEventArgsParameter(Param parameter)
        {
            ITypeSymbol type = GetElementType(parameter);
            if (type != null && type.TypeKind != TypeKind.Error)
            {
                return Is(type, typeof(EventArgs));
            }
            return parameter.Type != null && parameter.Type.Name.EndsWith("EventArgs", StringComparison.Ordinal);
        }

        public static TypeReferenceExpression ToTypeReference(ITypeSymbol type)
        {
            if (type == null || type.SpecialType == SpecialType.System_Void)
            {
                return null;
            }
            return new TypeReferenceExpression(type.ToDisplayString(SymbolDisplayFormat.MinimallyQualifiedFormat));
        }
    }

    // Wrappers around symbols with no source element, e.g. System.IDisposable and its members.
    internal abstract class SymbolElement : IElement
    {
        protected SymbolElement(ISymbol symbol)
        {
            Symbol = symbol;
        }

        public ISymbol Symbol { get; private set; }

        public virtual string Name
        {
            get { return Symbol.Name; }
        }

        public override string ToString()
        {
            return Symbol.ToDisplayString();
        }
    }

    internal class TypeSymbolElement : SymbolElement, ITypeElement
    {
        public TypeSymbolElement(INamedTypeSymbol symbol)
            : base(symbol)
        {
        }

        public string FullName
        {
            get { return TypeElements.FullName(Symbol); }
        }

        public bool Is(ITypeElement other)
        {
            return TypeElements.Is((ITypeSymbol)Symbol, other);
        }

        public bool Is(Type type)
        {
            return TypeElements.Is((ITypeSymbol)Symbol, type);
        }
    }

    internal sealed class InterfaceSymbolElement : TypeSymbolElement, IInterfaceElement
    {
        private List<MemberSymbolElement> m_Members;

        public InterfaceSymbolElement(INamedTypeSymbol symbol)
            : base(symbol)
        {
        }

        public IEnumerable Members
        {
            get
            {
                if (m_Members == null)
                {
                    m_Members = ((INamedTypeSymbol)Symbol).GetMembers()
                        .Where(member => member is IPropertySymbol || member is IEventSymbol
                            || (member is IMethodSymbol && ((IMethodSymbol)member).MethodKind == MethodKind.Ordinary))
                        .Select(member => member is IEventSymbol ? new MemberSymbolElement(member) : new MemberWithParametersSymbolElement(member))
                        .ToList();
                }
                return m_Members;
            }
        }
    }

    internal class MemberSymbolElement : SymbolElement, IMemberElement, IHasType
    {
        public MemberSymbolElement(ISymbol symbol)
            : base(symbol)
        {
            Type = TypeElements.ToTypeReference(TypeElements.GetElementType(this));
        }

        public override string Name
        {
            get
            {
                IPropertySymbol property = Symbol as IPropertySymbol;
                return property != null && property.IsIndexer ? "this" : Symbol.Name;
            }
        }

        public ITypeReference Type { get; private set; }
    }

    internal sealed class MemberWithParametersSymbolElement : MemberSymbolElement, IWithParameters
    {
        private readonly NodeList m_Parameters = new NodeList();

        public MemberWithParametersSymbolElement(ISymbol symbol)
            : base(symbol)
        {
            IMethodSymbol method = symbol as IMethodSymbol;
            IPropertySymbol property = symbol as IPropertySymbol;
            IEnumerable<IParameterSymbol> parameters = method != null
                ? method.Parameters
                : (property != null ? property.Parameters : Enumerable.Empty<IParameterSymbol>());
            foreach (IParameterSymbol parameterSymbol in parameters)
            {
                Param parameter = new Param();
                parameter.Name = parameterSymbol.Name;
                parameter.Symbol = parameterSymbol;
                parameter.Type = TypeElements.ToTypeReference(parameterSymbol.Type);
                m_Parameters.Add(parameter);
            }
        }

        public NodeList Parameters
        {
            get { return m_Parameters; }
        }
    }
}

namespace DevExpress.CodeRush.StructuralParser.CodeAnalysis
{
    public static class TypeComparer
    {
        // void equals void; members without a type never match.
        public static bool TypesAreEqual(ISourceTreeResolver resolver, IElement first, IElement second)
        {
            return TypeElements.TypesEqual(TypeElements.GetElementType(first), TypeElements.GetElementType(second));
        }
    }
}
