/*
 * Serves as the base for code rules. A subclass implements the protected ApplyRule and may
 * override ViolationDescription, and the explicit ICodeRule members forward callers of the
 * interface to these protected members. IgnoreRuleCheck lets a subclass skip any element that
 * carries a CSEIgnoreRule attribute naming its rule.
 */
using System;
using CodeStyleEnforcer.Attributes;
using DevExpress.CodeRush.StructuralParser;
using log4net;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
  public abstract class CodeRule : ICodeRule
  {
    private const string AttributeTypeNameSuffix = "Attribute";

    private static readonly ILog m_Log = LogManager.GetLogger(typeof(CodeRule));

    private string m_ViolationDescription;

    public CodeRule()
    {
      this.m_ViolationDescription = string.Empty;
    }

    protected virtual string ViolationDescription
    {
      get { return this.m_ViolationDescription; }

      set { this.m_ViolationDescription = value; }
    }

    /// <summary>
    /// Returns true only when the element has an attribute whose name starts with the short or
    /// namespace-qualified name of CSEIgnoreRuleAttribute, and one of that attribute's
    /// qualified-reference arguments has a Name that parses to the given rule. Elements that cannot
    /// carry attributes, and all other argument kinds, yield false.
    /// </summary>
    protected bool IgnoreRuleCheck(Rules rule, LanguageElement languageElement)
    {
      IHasAttributes attributedElement = languageElement as IHasAttributes;
      if (attributedElement == null)
      {
        return false;
      }

      foreach (DevExpress.CodeRush.StructuralParser.Attribute attribute in attributedElement.Attributes)
      {
        // Strip the "Attribute" part of the type name.
        Type attributeType = typeof(CSEIgnoreRuleAttribute);
        // Removes the nine-character suffix: "CSEIgnoreRuleAttribute" has 22 characters, so 22 - 9
        // = 13 are kept, giving "CSEIgnoreRule".
        string shortTypeName = attributeType.Name.Substring(0, attributeType.Name.Length - CodeRule.AttributeTypeNameSuffix.Length);
        string fullTypeName = string.Format("{0}.{1}", attributeType.Namespace, shortTypeName);

        // StartsWith also accepts the long form "CSEIgnoreRuleAttribute" and any attribute name
        // that merely begins with the same text.
        if (attribute.Name.StartsWith(shortTypeName) == false && attribute.Name.StartsWith(fullTypeName) == false)
        {
          continue;
        }

        foreach (Expression expression in attribute.Arguments)
        {
          QualifiedElementReference qualifiedElementReference = expression as QualifiedElementReference;
          if (qualifiedElementReference == null)
          {
            continue;
          }

          try
          {
            // Enum.Parse is case-sensitive here, and a name missing from Rules throws
            // ArgumentException. That exception is logged and only that argument is skipped.
            Rules currentRule = (Rules)Enum.Parse(typeof(Rules), qualifiedElementReference.Name);
            if (currentRule == rule)
            {
              return true;
            }
          }
          catch (ArgumentException)
          {
            m_Log.Warn("Unable to parse value, since no match in RuleTypes.");
            continue;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Reached only through an ICodeRule reference and forwards to the subclass's protected
    /// override.
    /// </summary>
    ICodeRuleViolation ICodeRule.ApplyRule(LanguageElement languageElement)
    {
      return this.ApplyRule(languageElement);
    }

    protected abstract ICodeRuleViolation ApplyRule(LanguageElement languageElement);

    string ICodeRule.ViolationDescription
    {
      get
      {
        return this.ViolationDescription;
      }
      
      set
      {
        this.ViolationDescription = value;
      }
    }
  }
}
