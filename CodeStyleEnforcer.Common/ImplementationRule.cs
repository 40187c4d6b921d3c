/*
 * Checks that members implementing an interface follow the configured style, explicit or implicit,
 * and otherwise reports a violation on the member's name. ApplyRule first drops ignored elements,
 * non-members, members that are not public or default visibility, and the Any setting. Only then
 * does it call FindInterfaceForMember, which turns on assembly search in the shared parser
 * resolver for the duration of the lookup. The lookup walks the class's resolved base types, and
 * InterfaceHasMethod decides whether an interface declares a matching member.
 */
using CodeStyleEnforcer.Attributes;

using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.StructuralParser;

using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    public class ImplementationRule : CodeRule
    {
        /// <summary>
        /// Held by reference, so InterfaceImplementation reads the current value of this settings
        /// object on every call.
        /// </summary>
        private ImplementationRuleData m_ImplementationRuleData;

        public ImplementationRule(ImplementationRuleData implementationRuleData)
        {
            m_ImplementationRuleData = implementationRuleData;
        }

        public InterfaceImplementation InterfaceImplementation
        {
            get
            {
                return m_ImplementationRuleData.InterfaceImplementation;
            }
        }

        protected override ICodeRuleViolation ApplyRule(LanguageElement languageElement)
        {
            if (IgnoreRuleCheck(Rules.Implementation, languageElement))
                return null;

            // Under Any both styles are accepted, so no interface lookup is done at all.
            if (InterfaceImplementation == InterfaceImplementation.Any)
                return null;

            Member member = languageElement as Member;
            if (member == null)
                return null;

            // Only members with default, implicit or public visibility are considered: an implicit
            // implementation in C# is declared public.
            if (!VisibilityRule.IsDefaultVisibility(member) && member.Visibility != MemberVisibility.Implicit && member.Visibility != MemberVisibility.Public)
                return null;

            // An explicit member already meets the Explicit setting, so the interface lookup is
            // skipped; the Implicit setting still needs the lookup below.
            if (InterfaceImplementation == InterfaceImplementation.Explicit && member.IsExplicitInterfaceMember)
                return null;

            IInterfaceElement interfaceElement = FindInterfaceForMember(member);
            // A member that matches no interface member is not an interface implementation and is
            // never flagged, whatever its form.
            if (interfaceElement == null)
                return null;

            if (InterfaceImplementation == InterfaceImplementation.Explicit && !member.IsExplicitInterfaceMember)
            {
                // The text is stored on the rule as well as passed to the new violation.
                ViolationDescription = "Interface members have to be implemented explicitly.";
                return new CodeStyleViolation(member.NameRange, Rules.Implementation, ViolationDescription);
            }

            if (InterfaceImplementation == InterfaceImplementation.Implicit && member.IsExplicitInterfaceMember)
            {
                ViolationDescription = "Interface members have to be implemented implicitly.";
                return new CodeStyleViolation(member.NameRange, Rules.Implementation, ViolationDescription);
            }

            return null;
        }

        private IInterfaceElement FindInterfaceForMember(Member member)
        {
            var sourceTreeResolver = ParserServices.SourceTreeResolver;
            if (sourceTreeResolver == null)
                return null;

            Class definingClass = member.GetParentClass();
            // Saves the resolver's current setting so it can be put back afterwards.
            bool searchInAssemblies = sourceTreeResolver.Options.SearchInAssemblies;

            // Enabled so that interfaces declared in referenced assemblies are resolved too; the
            // finally block restores the saved value even if resolution throws, because the
            // resolver is shared parser state.
            sourceTreeResolver.Options.SearchInAssemblies = true;
            try
            {
                IInterfaceElement interfaceElement = FindInterfaceForMember(sourceTreeResolver, definingClass, member);

                if (interfaceElement != null)
                {
                    return interfaceElement;
                }
            }
            finally
            {
                sourceTreeResolver.Options.SearchInAssemblies = searchInAssemblies;
            }

            return null;
        }

        private IInterfaceElement FindInterfaceForMember(ISourceTreeResolver resolver, Class aClass, Member member)
        {
            // Returns the first interface among the resolved base types that declares a matching
            // member; base types that are not interfaces fail the cast and are passed over.
            ITypeElement[] baseTypes = resolver.ResolveBaseTypes(aClass);

            foreach (var baseType in baseTypes)
            {
                var interfaceElement = baseType as IInterfaceElement;

                if (interfaceElement != null && InterfaceHasMethod(resolver, interfaceElement, member))
                {
                    return interfaceElement;
                }
            }

            return null;
        }

        private bool InterfaceHasMethod(ISourceTreeResolver resolver, IInterfaceElement interfaceElement, IMemberElement memberElementToFind)
        {
            foreach (IMemberElement memberElement in interfaceElement.Members)
            {
                // Each interface member gets two tests, a parameter signature match and then
                // MemberComparer, and either one is enough; members that are not IWithParameters
                // reach SignaturesMatch as null.
                if (SignatureHelper.SignaturesMatch(resolver, memberElement as IWithParameters, memberElementToFind as IWithParameters))
                    return true;

                if (MemberComparer.CompareMembers(resolver, memberElement, memberElementToFind))
                    return true;
            }

            return false;
        }
    }
}
