/*
 * Groups code rules by code type, creating each type's list on first request and keeping at most
 * one rule of each concrete class per code type.
 */
using System.Collections.Generic;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
  public class RulesStorage
  {
    private Dictionary<CodeTypes, List<ICodeRule>> m_CodeRuleLists;

    public RulesStorage()
    {
      this.m_CodeRuleLists = new Dictionary<CodeTypes, List<ICodeRule>>();
    }

    /// <summary>
    /// An unknown code type gets a new empty list that is stored. The returned list is the live
    /// one, so changes by callers alter the storage.
    /// </summary>
    public List<ICodeRule> GetRulesForCodeType(CodeTypes codeType)
    {
      if (this.m_CodeRuleLists.ContainsKey(codeType) == false)
      {
        this.m_CodeRuleLists.Add(codeType, new List<ICodeRule>());
      }

      return this.m_CodeRuleLists[codeType];
    }

    public void AddCodeRule(CodeTypes codeType, ICodeRule codeRule)
    {
      List<ICodeRule> codeRules = this.GetRulesForCodeType(codeType);
      // Duplicates are judged by runtime type, so a second instance of the same rule class is
      // ignored even if it is configured differently.
      bool codeRuleAlreadyExists = codeRules.Exists(currentRule => currentRule.GetType() == codeRule.GetType());
      if (codeRuleAlreadyExists == false)
      {
        codeRules.Add(codeRule);
      }
    }

    public void ClearRules()
    {
      this.m_CodeRuleLists.Clear();
    }
  }
}
