using System;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    /// <summary>
    /// The naming categories an element can fall in; stored by name in the rule files.
    /// </summary>
    public enum CodeTypes
    {
        None,
        Field,
        ConstantField,
        ReadonlyField,
        PrivateReadonlyField,
        Variable,
        Parameter,
        Event,
        Property,
        Indexer,
        Constructor,
        Destructor,
        Method,
        EventHandler,
        OperatorOverload,
        ImplicitCastOperator,
        ExplicitCastOperator,
        Structure,
        Interface,
        Class,
        Enumeration,
        EnumerationValue,
        Delegate,
        Exception,
        Attribute
    }

    public enum IdentifierCase
    {
        Pascal,
        Camel
    }

    public enum InterfaceImplementation
    {
        Any,
        Explicit,
        Implicit
    }

    /// <summary>
    /// The visibilities a rule allows; Explicit also demands that the visibility is written.
    /// </summary>
    [Flags]
    public enum Visibility
    {
        None = 0,
        Public = 1,
        Internal = 2,
        ProtectedInternal = 4,
        Protected = 8,
        Private = 16,
        Explicit = 32,
        All = Public | Internal | ProtectedInternal | Protected | Private | Explicit
    }
}
