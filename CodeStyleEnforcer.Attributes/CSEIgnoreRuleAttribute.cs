using System;
using System.Diagnostics;

namespace CodeStyleEnforcer.Attributes
{
    /// <summary>
    /// This attribute is part of Code Style Enforcer. 
    /// Attaching it to a declared type / member / namespace leads to ignoring the rule defined as its first argument.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    [Conditional("CodeStyleEnforcer")]
    public class CSEIgnoreRuleAttribute : Attribute
    {
        /// <summary>
        /// Marked Conditional, so the attribute is only emitted into metadata when the using code
        /// is compiled with the CodeStyleEnforcer symbol defined. AllowMultiple lets one element
        /// skip several rules, one attribute per rule.
        /// </summary>
        public CSEIgnoreRuleAttribute(Rules rule, string reason)
        {
            m_Rule = rule;
            m_Reason = reason;
        }

        private string m_Reason;
        private Rules m_Rule;

        /// <summary>
        /// Gets the explanation for skipping the rule, as given by the developer.
        /// </summary>
        public string Reason
        {
            get { return m_Reason; }
        }

        /// <summary>
        /// Gets the rule to be ignored
        /// </summary>
        public Rules Rule
        {
            get { return m_Rule; }
        }
    }
}
