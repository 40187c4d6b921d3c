// Stand-in for DXCore's parser: builds the source model of each C# file from Roslyn syntax and one compilation of the solution.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;

namespace DevExpress.CodeRush.StructuralParser
{
    internal sealed class SourceContext
    {
        public SourceContext(ParsedSolution solution, SyntaxTree tree)
        {
            Solution = solution;
            Tree = tree;
            Model = solution.Compilation.GetSemanticModel(tree);
        }

        public ParsedSolution Solution { get; private set; }

        public SyntaxTree Tree { get; private set; }

        public SemanticModel Model { get; private set; }

        // Roslyn positions are 0-based; SourcePoint is 1-based.
        public SourceRange ToRange(int start, int end)
        {
            FileLinePositionSpan span = Tree.GetLineSpan(TextSpan.FromBounds(start, end));
            return new SourceRange(
                new SourcePoint(span.StartLinePosition.Line + 1, span.StartLinePosition.Character + 1),
                new SourcePoint(span.EndLinePosition.Line + 1, span.EndLinePosition.Character + 1));
        }

        public SourceRange ToRange(TextSpan span)
        {
            return ToRange(span.Start, span.End);
        }
    }

    // All C# files of the open solution, parsed, in one compilation.
    internal sealed class ParsedSolution
    {
        private static readonly string[] m_FrameworkAssemblyNames =
        {
            "mscorlib.dll", "System.dll", "System.Core.dll", "System.Xml.dll", "System.Xml.Linq.dll",
            "System.Data.dll", "System.Drawing.dll", "System.Windows.Forms.dll"
        };

        private static List<MetadataReference> m_FrameworkReferences;

        private readonly Dictionary<string, SourceFile> m_Files = new Dictionary<string, SourceFile>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<SyntaxNode, Class> m_TypesBySyntax = new Dictionary<SyntaxNode, Class>();

        private ParsedSolution(IEnumerable<KeyValuePair<string, string>> sources)
        {
            CSharpParseOptions parseOptions = new CSharpParseOptions(LanguageVersion.Latest);
            List<SyntaxTree> trees = sources
                .Select(source => CSharpSyntaxTree.ParseText(source.Value, parseOptions, source.Key))
                .ToList();
            Compilation = CSharpCompilation.Create(
                "Solution",
                trees,
                FrameworkReferences,
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            foreach (SyntaxTree tree in trees)
            {
                SourceFile sourceFile = new SourceFileBuilder(new SourceContext(this, tree)).Build();
                m_Files[tree.FilePath] = sourceFile;
            }
        }

        public CSharpCompilation Compilation { get; private set; }

        public IEnumerable<SourceFile> Files
        {
            get { return m_Files.Values; }
        }

        private static List<MetadataReference> FrameworkReferences
        {
            get
            {
                if (m_FrameworkReferences == null)
                {
                    string folder = Path.GetDirectoryName(typeof(object).Assembly.Location);
                    m_FrameworkReferences = m_FrameworkAssemblyNames
                        .Select(name => Path.Combine(folder, name))
                        .Where(File.Exists)
                        .Select(path => (MetadataReference)MetadataReference.CreateFromFile(path))
                        .ToList();
                }
                return m_FrameworkReferences;
            }
        }

        // sources: full file path -> file text.
        public static ParsedSolution Parse(IEnumerable<KeyValuePair<string, string>> sources)
        {
            return new ParsedSolution(sources);
        }

        public SourceFile GetFile(string filePath)
        {
            SourceFile sourceFile;
            m_Files.TryGetValue(filePath, out sourceFile);
            return sourceFile;
        }

        internal void RegisterType(SyntaxNode syntax, Class element)
        {
            m_TypesBySyntax[syntax] = element;
        }

        // The source elements of every part (partial declaration) of a type.
        public IEnumerable<Class> GetTypeParts(INamedTypeSymbol symbol)
        {
            foreach (SyntaxReference reference in symbol.DeclaringSyntaxReferences)
            {
                Class element;
                if (m_TypesBySyntax.TryGetValue(reference.GetSyntax(), out element))
                {
                    yield return element;
                }
            }
        }

        // The source element of a type declared in the solution, else a wrapper around the symbol
        // (framework types, and constructed generics whose members need the type arguments).
        public ITypeElement ToTypeElement(INamedTypeSymbol symbol)
        {
            if (SymbolEqualityComparer.Default.Equals(symbol, symbol.OriginalDefinition))
            {
                Class element = GetTypeParts(symbol).FirstOrDefault();
                if (element != null)
                {
                    return element;
                }
            }
            if (symbol.TypeKind == TypeKind.Interface)
            {
                return new InterfaceSymbolElement(symbol);
            }
            return new TypeSymbolElement(symbol);
        }
    }

    internal sealed class SourceFileBuilder
    {
        private readonly SourceContext m_Context;

        public SourceFileBuilder(SourceContext context)
        {
            m_Context = context;
        }

        public SourceFile Build()
        {
            CompilationUnitSyntax root = (CompilationUnitSyntax)m_Context.Tree.GetRoot();
            SourceFile sourceFile = new SourceFile();
            sourceFile.Name = Path.GetFileName(m_Context.Tree.FilePath);
            sourceFile.FilePath = m_Context.Tree.FilePath;
            sourceFile.Range = m_Context.ToRange(root.FullSpan);
            sourceFile.NameRange = m_Context.ToRange(0, 0);
            sourceFile.Context = m_Context;
            foreach (MemberDeclarationSyntax member in root.Members)
            {
                AddMember(sourceFile, member);
            }
            return sourceFile;
        }

        private T Add<T>(LanguageElement parent, T element, SyntaxNode syntax, string name, int nameStart, int nameEnd, TextSpan range)
            where T : LanguageElement
        {
            element.Name = name;
            element.NameRange = m_Context.ToRange(nameStart, nameEnd);
            element.Range = m_Context.ToRange(range);
            element.Syntax = syntax;
            element.Context = m_Context;
            parent.AddNode(element);
            return element;
        }

        private T Add<T>(LanguageElement parent, T element, SyntaxNode syntax, SyntaxToken name, TextSpan range)
            where T : LanguageElement
        {
            return Add(parent, element, syntax, name.ValueText, name.Span.Start, name.Span.End, range);
        }

        // Explicit interface members are named as written, e.g. IDisposable.Dispose; the name range
        // covers the member's own name, which is what a rename replaces.
        private T Add<T>(LanguageElement parent, T element, SyntaxNode syntax, ExplicitInterfaceSpecifierSyntax explicitInterface, SyntaxToken name, TextSpan range)
            where T : Member
        {
            if (explicitInterface == null)
            {
                return Add(parent, element, syntax, name, range);
            }
            element.IsExplicitInterfaceMember = true;
            string qualifiedName = explicitInterface.Name.ToString() + "." + name.ValueText;
            return Add(parent, element, syntax, qualifiedName, name.Span.Start, name.Span.End, range);
        }

        private void AddMember(LanguageElement parent, MemberDeclarationSyntax syntax)
        {
            BaseNamespaceDeclarationSyntax namespaceSyntax = syntax as BaseNamespaceDeclarationSyntax;
            if (namespaceSyntax != null)
            {
                Namespace ns = Add(parent, new Namespace(), namespaceSyntax, namespaceSyntax.Name.ToString(), namespaceSyntax.Name.SpanStart, namespaceSyntax.Name.Span.End, namespaceSyntax.Span);
                foreach (MemberDeclarationSyntax member in namespaceSyntax.Members)
                {
                    AddMember(ns, member);
                }
                return;
            }

            TypeDeclarationSyntax typeSyntax = syntax as TypeDeclarationSyntax;
            if (typeSyntax != null)
            {
                AddType(parent, typeSyntax);
                return;
            }

            EnumDeclarationSyntax enumSyntax = syntax as EnumDeclarationSyntax;
            if (enumSyntax != null)
            {
                Enumeration enumeration = Add(parent, new Enumeration(), enumSyntax, enumSyntax.Identifier, enumSyntax.Span);
                SetMemberInfo(enumeration, parent, enumSyntax);
                foreach (EnumMemberDeclarationSyntax enumMember in enumSyntax.Members)
                {
                    EnumElement enumElement = Add(enumeration, new EnumElement(), enumMember, enumMember.Identifier, enumMember.Span);
                    SetMemberInfo(enumElement, enumeration, enumMember);
                }
                return;
            }

            DelegateDeclarationSyntax delegateSyntax = syntax as DelegateDeclarationSyntax;
            if (delegateSyntax != null)
            {
                DelegateDefinition definition = Add(parent, new DelegateDefinition(), delegateSyntax, delegateSyntax.Identifier, delegateSyntax.Span);
                SetMemberInfo(definition, parent, delegateSyntax);
                definition.Type = ToTypeReference(delegateSyntax.ReturnType);
                AddParameters(definition, definition.Parameters, delegateSyntax.ParameterList);
                return;
            }

            BaseFieldDeclarationSyntax fieldSyntax = syntax as BaseFieldDeclarationSyntax;
            if (fieldSyntax != null)
            {
                AddFields(parent, fieldSyntax);
                return;
            }

            EventDeclarationSyntax eventSyntax = syntax as EventDeclarationSyntax;
            if (eventSyntax != null)
            {
                Event ev = Add(parent, new Event(), eventSyntax, eventSyntax.ExplicitInterfaceSpecifier, eventSyntax.Identifier, eventSyntax.Span);
                SetMemberInfo(ev, parent, eventSyntax);
                ev.Type = ToTypeReference(eventSyntax.Type);
                AddLocals(ev, eventSyntax.AccessorList);
                return;
            }

            PropertyDeclarationSyntax propertySyntax = syntax as PropertyDeclarationSyntax;
            if (propertySyntax != null)
            {
                Property property = Add(parent, new Property(), propertySyntax, propertySyntax.ExplicitInterfaceSpecifier, propertySyntax.Identifier, propertySyntax.Span);
                SetMemberInfo(property, parent, propertySyntax);
                property.Type = ToTypeReference(propertySyntax.Type);
                AddLocals(property, propertySyntax.AccessorList, propertySyntax.ExpressionBody);
                return;
            }

            IndexerDeclarationSyntax indexerSyntax = syntax as IndexerDeclarationSyntax;
            if (indexerSyntax != null)
            {
                Property indexer = Add(parent, new Property(), indexerSyntax, indexerSyntax.ExplicitInterfaceSpecifier, indexerSyntax.ThisKeyword, indexerSyntax.Span);
                indexer.IsIndexed = true;
                SetMemberInfo(indexer, parent, indexerSyntax);
                indexer.Type = ToTypeReference(indexerSyntax.Type);
                AddParameters(indexer, indexer.Parameters, indexerSyntax.ParameterList);
                AddLocals(indexer, indexerSyntax.AccessorList, indexerSyntax.ExpressionBody);
                return;
            }

            BaseMethodDeclarationSyntax methodSyntax = syntax as BaseMethodDeclarationSyntax;
            if (methodSyntax != null)
            {
                AddMethod(parent, methodSyntax);
            }
            // Anything else (global statements, incomplete members) is not modelled.
        }

        private void AddType(LanguageElement parent, TypeDeclarationSyntax typeSyntax)
        {
            Class type;
            if (typeSyntax is InterfaceDeclarationSyntax)
            {
                type = new Interface();
            }
            else if (typeSyntax is StructDeclarationSyntax
                || (typeSyntax is RecordDeclarationSyntax && ((RecordDeclarationSyntax)typeSyntax).ClassOrStructKeyword.IsKind(SyntaxKind.StructKeyword)))
            {
                type = new Struct();
            }
            else
            {
                type = new Class();
            }
            Add(parent, type, typeSyntax, typeSyntax.Identifier, typeSyntax.Span);
            SetMemberInfo(type, parent, typeSyntax);
            m_Context.Solution.RegisterType(typeSyntax, type);
            foreach (MemberDeclarationSyntax member in typeSyntax.Members)
            {
                AddMember(type, member);
            }
        }

        private void AddFields(LanguageElement parent, BaseFieldDeclarationSyntax fieldSyntax)
        {
            bool isEvent = fieldSyntax is EventFieldDeclarationSyntax;
            SeparatedSyntaxList<VariableDeclaratorSyntax> declarators = fieldSyntax.Declaration.Variables;
            foreach (VariableDeclaratorSyntax declarator in declarators)
            {
                // A lone declarator spans the whole declaration, several span only themselves.
                TextSpan range = declarators.Count == 1 ? fieldSyntax.Span : declarator.Span;
                ITypeReference type = ToTypeReference(fieldSyntax.Declaration.Type);
                if (isEvent)
                {
                    Event ev = Add(parent, new Event(), declarator, declarator.Identifier, range);
                    SetMemberInfo(ev, parent, fieldSyntax);
                    ev.Type = type;
                    continue;
                }
                Variable field = Add(parent, new Variable(), declarator, declarator.Identifier, range);
                SetMemberInfo(field, parent, fieldSyntax);
                field.Type = type;
                field.IsField = true;
                field.IsConst = fieldSyntax.Modifiers.Any(SyntaxKind.ConstKeyword);
                field.IsReadOnly = fieldSyntax.Modifiers.Any(SyntaxKind.ReadOnlyKeyword);
            }
        }

        private void AddMethod(LanguageElement parent, BaseMethodDeclarationSyntax syntax)
        {
            Method method = new Method();
            MethodDeclarationSyntax ordinary = syntax as MethodDeclarationSyntax;
            OperatorDeclarationSyntax op = syntax as OperatorDeclarationSyntax;
            ConversionOperatorDeclarationSyntax conversion = syntax as ConversionOperatorDeclarationSyntax;
            if (ordinary != null)
            {
                Add(parent, method, syntax, ordinary.ExplicitInterfaceSpecifier, ordinary.Identifier, syntax.Span);
                method.Type = ToTypeReference(ordinary.ReturnType);
            }
            else if (syntax is ConstructorDeclarationSyntax)
            {
                Add(parent, method, syntax, ((ConstructorDeclarationSyntax)syntax).Identifier, syntax.Span);
                method.IsConstructor = true;
            }
            else if (syntax is DestructorDeclarationSyntax)
            {
                Add(parent, method, syntax, ((DestructorDeclarationSyntax)syntax).Identifier, syntax.Span);
                method.IsDestructor = true;
            }
            else if (op != null)
            {
                // Named as written without extra blanks, e.g. "operator +".
                Add(parent, method, syntax, "operator " + op.OperatorToken.Text, op.OperatorKeyword.SpanStart, op.OperatorToken.Span.End, syntax.Span);
                method.Type = ToTypeReference(op.ReturnType);
                method.OverloadsOperator = GetOperatorType(op.OperatorToken.Kind(), op.ParameterList.Parameters.Count);
            }
            else if (conversion != null)
            {
                // Named after the target type, e.g. "operator int".
                Add(parent, method, syntax, "operator " + conversion.Type, conversion.OperatorKeyword.SpanStart, conversion.Type.Span.End, syntax.Span);
                method.Type = ToTypeReference(conversion.Type);
                method.IsImplicitCast = conversion.ImplicitOrExplicitKeyword.IsKind(SyntaxKind.ImplicitKeyword);
                method.IsExplicitCast = !method.IsImplicitCast;
            }
            else
            {
                return;
            }
            SetMemberInfo(method, parent, syntax);
            AddParameters(method, method.Parameters, syntax.ParameterList);
            AddLocals(method, syntax.Body, syntax.ExpressionBody);
        }

        private static OperatorType GetOperatorType(SyntaxKind kind, int parameterCount)
        {
            bool unary = parameterCount == 1;
            switch (kind)
            {
                case SyntaxKind.PlusToken: return unary ? OperatorType.UnaryPlus : OperatorType.Addition;
                case SyntaxKind.MinusToken: return unary ? OperatorType.UnaryNegation : OperatorType.Subtraction;
                case SyntaxKind.ExclamationToken: return OperatorType.LogicalNot;
                case SyntaxKind.TildeToken: return OperatorType.OnesComplement;
                case SyntaxKind.PlusPlusToken: return OperatorType.Increment;
                case SyntaxKind.MinusMinusToken: return OperatorType.Decrement;
                case SyntaxKind.TrueKeyword: return OperatorType.True;
                case SyntaxKind.FalseKeyword: return OperatorType.False;
                case SyntaxKind.AsteriskToken: return OperatorType.Multiply;
                case SyntaxKind.SlashToken: return OperatorType.Division;
                case SyntaxKind.PercentToken: return OperatorType.Modulus;
                case SyntaxKind.AmpersandToken: return OperatorType.BitwiseAnd;
                case SyntaxKind.BarToken: return OperatorType.BitwiseOr;
                case SyntaxKind.CaretToken: return OperatorType.ExclusiveOr;
                case SyntaxKind.LessThanLessThanToken: return OperatorType.LeftShift;
                case SyntaxKind.GreaterThanGreaterThanToken: return OperatorType.RightShift;
                case SyntaxKind.GreaterThanGreaterThanGreaterThanToken: return OperatorType.UnsignedRightShift;
                case SyntaxKind.EqualsEqualsToken: return OperatorType.Equality;
                case SyntaxKind.ExclamationEqualsToken: return OperatorType.Inequality;
                case SyntaxKind.LessThanToken: return OperatorType.LessThan;
                case SyntaxKind.GreaterThanToken: return OperatorType.GreaterThan;
                case SyntaxKind.LessThanEqualsToken: return OperatorType.LessThanOrEqual;
                case SyntaxKind.GreaterThanEqualsToken: return OperatorType.GreaterThanOrEqual;
                default: return OperatorType.None;
            }
        }

        private void AddParameters(LanguageElement owner, NodeList parameters, BaseParameterListSyntax parameterList)
        {
            if (parameterList == null)
            {
                return;
            }
            foreach (ParameterSyntax parameterSyntax in parameterList.Parameters)
            {
                Param parameter = Add(owner, new Param(), parameterSyntax, parameterSyntax.Identifier, parameterSyntax.Span);
                parameter.Type = ToTypeReference(parameterSyntax.Type);
                AddAttributes(parameter, parameter.Attributes, parameterSyntax.AttributeLists);
                parameters.Add(parameter);
            }
        }

        // Locals anywhere in the bodies (nested blocks, lambdas and local functions flattened).
        private void AddLocals(LanguageElement owner, params SyntaxNode[] bodies)
        {
            foreach (SyntaxNode body in bodies.Where(body => body != null))
            {
                foreach (SyntaxNode node in body.DescendantNodes())
                {
                    VariableDeclaratorSyntax declarator = node as VariableDeclaratorSyntax;
                    VariableDeclarationSyntax declaration = node.Parent as VariableDeclarationSyntax;
                    if (declarator != null && declaration != null)
                    {
                        LocalDeclarationStatementSyntax statement = declaration.Parent as LocalDeclarationStatementSyntax;
                        TextSpan range = statement != null && declaration.Variables.Count == 1 ? statement.Span : declarator.Span;
                        Variable local = AddLocal(owner, declarator, declarator.Identifier, range, declaration.Type);
                        local.IsConst = statement != null && statement.IsConst;
                        continue;
                    }
                    ForEachStatementSyntax forEach = node as ForEachStatementSyntax;
                    if (forEach != null)
                    {
                        AddLocal(owner, forEach, forEach.Identifier, TextSpan.FromBounds(forEach.Type.SpanStart, forEach.Identifier.Span.End), forEach.Type);
                        continue;
                    }
                    CatchDeclarationSyntax catchDeclaration = node as CatchDeclarationSyntax;
                    if (catchDeclaration != null && !catchDeclaration.Identifier.IsKind(SyntaxKind.None))
                    {
                        AddLocal(owner, catchDeclaration, catchDeclaration.Identifier, catchDeclaration.Span, catchDeclaration.Type);
                    }
                }
            }
        }

        private Variable AddLocal(LanguageElement owner, SyntaxNode syntax, SyntaxToken name, TextSpan range, TypeSyntax type)
        {
            Variable local = Add(owner, new Variable(), syntax, name, range);
            local.IsLocal = true;
            local.Visibility = MemberVisibility.Local;
            local.Type = ToTypeReference(type);
            return local;
        }

        private void SetMemberInfo(Member member, LanguageElement parent, MemberDeclarationSyntax syntax)
        {
            AddAttributes(member, member.Attributes, syntax.AttributeLists);
            SyntaxTokenList modifiers = syntax.Modifiers;
            MemberVisibility? written = GetWrittenVisibility(modifiers);
            member.IsVisibilityDeclared = written.HasValue;
            if (parent is Interface || member.IsExplicitInterfaceMember)
            {
                member.Visibility = MemberVisibility.Implicit;
            }
            else if (written.HasValue)
            {
                member.Visibility = written.Value;
            }
            else if (member is EnumElement)
            {
                member.Visibility = MemberVisibility.Public;
            }
            else if ((member is Class || member is Enumeration || member is DelegateDefinition) && !(parent is Class))
            {
                member.Visibility = MemberVisibility.Internal;
            }
            else
            {
                member.Visibility = MemberVisibility.Private;
            }
        }

        private static MemberVisibility? GetWrittenVisibility(SyntaxTokenList modifiers)
        {
            bool isPublic = modifiers.Any(SyntaxKind.PublicKeyword);
            bool isPrivate = modifiers.Any(SyntaxKind.PrivateKeyword);
            bool isProtected = modifiers.Any(SyntaxKind.ProtectedKeyword);
            bool isInternal = modifiers.Any(SyntaxKind.InternalKeyword);
            if (isPublic)
            {
                return MemberVisibility.Public;
            }
            if (isProtected)
            {
                if (isInternal)
                {
                    return MemberVisibility.ProtectedInternal;
                }
                return isPrivate ? MemberVisibility.PrivateProtected : MemberVisibility.Protected;
            }
            if (isInternal)
            {
                return MemberVisibility.Internal;
            }
            if (isPrivate)
            {
                return MemberVisibility.Private;
            }
            return null;
        }

        private void AddAttributes(LanguageElement owner, NodeList attributes, SyntaxList<AttributeListSyntax> attributeLists)
        {
            foreach (AttributeSyntax attributeSyntax in attributeLists.SelectMany(list => list.Attributes))
            {
                Attribute attribute = new Attribute();
                attribute.Name = attributeSyntax.Name.ToString();
                attribute.NameRange = m_Context.ToRange(attributeSyntax.Name.Span);
                attribute.Range = m_Context.ToRange(attributeSyntax.Span);
                attribute.Context = m_Context;
                attribute.Parent = owner;
                if (attributeSyntax.ArgumentList != null)
                {
                    foreach (AttributeArgumentSyntax argument in attributeSyntax.ArgumentList.Arguments)
                    {
                        attribute.Arguments.Add(ToExpression(argument.Expression));
                    }
                }
                attributes.Add(attribute);
            }
        }

        private Expression ToExpression(ExpressionSyntax syntax)
        {
            MemberAccessExpressionSyntax memberAccess = syntax as MemberAccessExpressionSyntax;
            Expression expression = memberAccess != null
                ? new QualifiedElementReference(memberAccess.Name.Identifier.ValueText)
                : new Expression(syntax.ToString());
            expression.Range = m_Context.ToRange(syntax.Span);
            return expression;
        }

        private TypeReferenceExpression ToTypeReference(TypeSyntax type)
        {
            if (type == null)
            {
                return null;
            }
            PredefinedTypeSyntax predefined = type as PredefinedTypeSyntax;
            if (predefined != null && predefined.Keyword.IsKind(SyntaxKind.VoidKeyword))
            {
                return null;
            }
            TypeReferenceExpression reference = new TypeReferenceExpression(type.ToString());
            reference.Range = m_Context.ToRange(type.Span);
            return reference;
        }
    }
}
