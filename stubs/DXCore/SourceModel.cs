// Stand-in for DXCore's source model basics (DevExpress.CodeRush.StructuralParser), built on Roslyn.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.CodeAnalysis;

namespace DevExpress.CodeRush.StructuralParser
{
    public struct SourcePoint
    {
        private readonly int m_Line;
        private readonly int m_Offset;

        public SourcePoint(int line, int offset)
        {
            m_Line = line;
            m_Offset = offset;
        }

        public int Line
        {
            get { return m_Line; }
        }

        public int Offset
        {
            get { return m_Offset; }
        }

        public static int CompareTo(int line1, int offset1, int line2, int offset2)
        {
            if (line1 != line2)
            {
                return line1 < line2 ? -1 : 1;
            }
            return offset1 == offset2 ? 0 : (offset1 < offset2 ? -1 : 1);
        }

        public int CompareTo(SourcePoint other)
        {
            return CompareTo(m_Line, m_Offset, other.m_Line, other.m_Offset);
        }

        public override string ToString()
        {
            return string.Format("({0},{1})", m_Line, m_Offset);
        }
    }

    public struct SourceRange
    {
        private readonly SourcePoint m_Start;
        private readonly SourcePoint m_End;

        public SourceRange(SourcePoint start, SourcePoint end)
        {
            m_Start = start;
            m_End = end;
        }

        public SourcePoint Start
        {
            get { return m_Start; }
        }

        public SourcePoint End
        {
            get { return m_End; }
        }

        public bool Contains(SourcePoint point)
        {
            return m_Start.CompareTo(point) <= 0 && point.CompareTo(m_End) <= 0;
        }

        public bool Contains(SourceRange range)
        {
            return Contains(range.Start) && Contains(range.End);
        }

        public override string ToString()
        {
            return m_Start + "-" + m_End;
        }
    }

    public interface IElement
    {
        string Name { get; }
    }

    public class NodeList : List<LanguageElement>
    {
        public NodeList()
        {
        }

        public NodeList(IEnumerable<LanguageElement> nodes)
            : base(nodes)
        {
        }
    }

    public enum LanguageElementType
    {
        Unknown,
        SourceFile,
        Namespace,
        Class,
        Struct,
        Interface,
        Enum,
        EnumElement,
        Delegate,
        Method,
        Property,
        Event,
        Variable,
        Parameter,
        Attribute
    }

    public enum MemberVisibility
    {
        Private,
        Protected,
        Internal,
        ProtectedInternal,
        Public,
        Published,
        Implicit,
        PrivateProtected,
        // Locals: they have no visibility of their own.
        Local
    }

    public enum OperatorType
    {
        None,
        UnaryPlus,
        UnaryNegation,
        LogicalNot,
        OnesComplement,
        Increment,
        Decrement,
        True,
        False,
        Addition,
        Subtraction,
        Multiply,
        Division,
        Modulus,
        BitwiseAnd,
        BitwiseOr,
        ExclusiveOr,
        LeftShift,
        RightShift,
        UnsignedRightShift,
        Equality,
        Inequality,
        LessThan,
        GreaterThan,
        LessThanOrEqual,
        GreaterThanOrEqual
    }

    public interface IHasAttributes
    {
        NodeList Attributes { get; }
    }

    public interface ITypeReference : IElement
    {
    }

    public interface IHasType
    {
        // Null for void.
        ITypeReference Type { get; }
    }

    public interface IWithParameters
    {
        NodeList Parameters { get; }
    }

    public interface IMemberElement : IElement
    {
    }

    public interface ITypeElement : IElement
    {
        string FullName { get; }

        bool Is(ITypeElement other);

        bool Is(Type type);
    }

    public interface IInterfaceElement : ITypeElement
    {
        IEnumerable Members { get; }
    }

    public abstract class LanguageElement : IElement
    {
        private readonly LanguageElementType m_ElementType;
        private readonly NodeList m_Nodes = new NodeList();
        private ISymbol m_Symbol;

        internal LanguageElement(LanguageElementType elementType)
        {
            m_ElementType = elementType;
        }

        public string Name { get; internal set; }

        public SourceRange NameRange { get; internal set; }

        public SourceRange Range { get; internal set; }

        public NodeList Nodes
        {
            get { return m_Nodes; }
        }

        public LanguageElement Parent { get; internal set; }

        public LanguageElementType ElementType
        {
            get { return m_ElementType; }
        }

        internal SyntaxNode Syntax { get; set; }

        internal SourceContext Context { get; set; }

        // The declared symbol, looked up in the solution's semantic model on first use.
        internal ISymbol Symbol
        {
            get
            {
                if (m_Symbol == null && Syntax != null && Context != null)
                {
                    m_Symbol = Context.Model.GetDeclaredSymbol(Syntax);
                }
                return m_Symbol;
            }
            set
            {
                m_Symbol = value;
            }
        }

        public Class GetParentClass()
        {
            for (LanguageElement element = Parent; element != null; element = element.Parent)
            {
                Class parentClass = element as Class;
                if (parentClass != null)
                {
                    return parentClass;
                }
            }
            return null;
        }

        internal void AddNode(LanguageElement node)
        {
            node.Parent = this;
            m_Nodes.Add(node);
        }

        public override string ToString()
        {
            return m_ElementType + " " + Name;
        }
    }

    public class SourceFile : LanguageElement
    {
        internal SourceFile()
            : base(LanguageElementType.SourceFile)
        {
        }

        public string FilePath { get; internal set; }
    }

    public class Namespace : LanguageElement
    {
        internal Namespace()
            : base(LanguageElementType.Namespace)
        {
        }
    }

    public class Attribute : LanguageElement
    {
        private readonly List<Expression> m_Arguments = new List<Expression>();

        internal Attribute()
            : base(LanguageElementType.Attribute)
        {
        }

        public IList<Expression> Arguments
        {
            get { return m_Arguments; }
        }
    }

    public class Expression : IElement
    {
        internal Expression(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public SourceRange Range { get; internal set; }
    }

    // A member access such as Rules.Name; Name is its last part.
    public class QualifiedElementReference : Expression
    {
        internal QualifiedElementReference(string name)
            : base(name)
        {
        }
    }

    public class TypeReferenceExpression : Expression, ITypeReference
    {
        internal TypeReferenceExpression(string name)
            : base(name)
        {
        }
    }
}
