// Stand-in for DXCore's declaration elements (DevExpress.CodeRush.StructuralParser), built on Roslyn.
using System;
using System.Collections;
using Microsoft.CodeAnalysis;

namespace DevExpress.CodeRush.StructuralParser
{
    public abstract class Member : LanguageElement, IMemberElement, IHasAttributes
    {
        private readonly NodeList m_Attributes = new NodeList();

        internal Member(LanguageElementType elementType)
            : base(elementType)
        {
        }

        public MemberVisibility Visibility { get; internal set; }

        public bool IsVisibilityDeclared { get; internal set; }

        public bool IsExplicitInterfaceMember { get; internal set; }

        public NodeList Attributes
        {
            get { return m_Attributes; }
        }
    }

    public class Class : Member, ITypeElement
    {
        internal Class()
            : this(LanguageElementType.Class)
        {
        }

        internal Class(LanguageElementType elementType)
            : base(elementType)
        {
        }

        public string FullName
        {
            get
            {
                ISymbol symbol = Symbol;
                return symbol != null ? TypeElements.FullName(symbol) : Name;
            }
        }

        public ITypeElement[] GetBaseTypes()
        {
            return TypeElements.GetBaseTypes(this, true);
        }

        public bool Is(ITypeElement other)
        {
            return TypeElements.Is(Symbol as ITypeSymbol, other);
        }

        public bool Is(Type type)
        {
            return TypeElements.Is(Symbol as ITypeSymbol, type);
        }
    }

    public class Struct : Class
    {
        internal Struct()
            : base(LanguageElementType.Struct)
        {
        }
    }

    public class Interface : Class, IInterfaceElement
    {
        internal Interface()
            : base(LanguageElementType.Interface)
        {
        }

        // Methods, properties and events of every part of the interface.
        public IEnumerable Members
        {
            get { return TypeElements.GetSourceMembers(this); }
        }
    }

    public class Enumeration : Member
    {
        internal Enumeration()
            : base(LanguageElementType.Enum)
        {
        }
    }

    public class EnumElement : Member
    {
        internal EnumElement()
            : base(LanguageElementType.EnumElement)
        {
        }
    }

    public class DelegateDefinition : Member, IWithParameters, IHasType
    {
        private readonly NodeList m_Parameters = new NodeList();

        internal DelegateDefinition()
            : base(LanguageElementType.Delegate)
        {
        }

        public NodeList Parameters
        {
            get { return m_Parameters; }
        }

        public ITypeReference Type { get; internal set; }
    }

    public class Method : Member, IWithParameters, IHasType
    {
        private readonly NodeList m_Parameters = new NodeList();

        internal Method()
            : base(LanguageElementType.Method)
        {
        }

        public NodeList Parameters
        {
            get { return m_Parameters; }
        }

        public ITypeReference Type { get; internal set; }

        public bool IsConstructor { get; internal set; }

        public bool IsDestructor { get; internal set; }

        public OperatorType OverloadsOperator { get; internal set; }

        public bool IsImplicitCast { get; internal set; }

        public bool IsExplicitCast { get; internal set; }

        // void, (object, EventArgs or a type derived from it).
        public bool IsEventHandler()
        {
            if (Type != null || IsConstructor || IsDestructor || m_Parameters.Count != 2)
            {
                return false;
            }
            return TypeElements.IsObjectParameter((Param)m_Parameters[0]) && TypeElements.IsEventArgsParameter((Param)m_Parameters[1]);
        }
    }

    public class Property : Member, IHasType, IWithParameters
    {
        private readonly NodeList m_Parameters = new NodeList();

        internal Property()
            : base(LanguageElementType.Property)
        {
        }

        public NodeList Parameters
        {
            get { return m_Parameters; }
        }

        public ITypeReference Type { get; internal set; }

        public bool IsIndexed { get; internal set; }
    }

    public class Event : Member, IHasType
    {
        internal Event()
            : base(LanguageElementType.Event)
        {
        }

        public ITypeReference Type { get; internal set; }
    }

    public class Variable : Member, IHasType
    {
        internal Variable()
            : base(LanguageElementType.Variable)
        {
        }

        public ITypeReference Type { get; internal set; }

        public bool IsField { get; internal set; }

        public bool IsLocal { get; internal set; }

        public bool IsConst { get; internal set; }

        public bool IsReadOnly { get; internal set; }
    }

    public class Param : LanguageElement, IHasAttributes, IHasType
    {
        private readonly NodeList m_Attributes = new NodeList();

        internal Param()
            : base(LanguageElementType.Parameter)
        {
        }

        public NodeList Attributes
        {
            get { return m_Attributes; }
        }

        public ITypeReference Type { get; internal set; }
    }
}
