/*
 * Runs the rules that fit each element's code type and caches the violations found, keyed by
 * element, for one active document at a time. An update first switches to the given document,
 * dropping the cache if the document changed. It then walks the element and its descendants depth
 * first, replacing or removing each element's entry. Clearing m_IsUpdating, by
 * StopUpdatingCodeRuleViolations or at the end of an update, makes the walk skip every node still
 * to come. Readers copy the cached lists under m_Lock, so the dictionary can be read while a walk
 * fills it.
 */
using System.Collections.Generic;

using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.StructuralParser;

using Jalmera.Galritix.CodeStyleEnforcer.Common.Services;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    /// <summary>
    /// Applies the rules service's rules to elements and keeps the violations of one document, per
    /// element. An update walks the given nodes and their children and stops when asked to.
    /// </summary>
    public class RulesEngine
    {
        private readonly object m_Lock = new object();
        private ICodeStyleEnforcerRulesService m_CodeStyleEnforcerRulesService;
        /// <summary>
        /// Holds only elements with at least one violation; an element whose rules all pass is
        /// removed rather than stored with an empty list.
        /// </summary>
        private Dictionary<LanguageElement, List<ICodeRuleViolation>> m_CodeRuleViolations;
        private TextDocument m_ActiveDocument;
        /// <summary>
        /// Volatile so a stop set outside the walk is seen at the next node the walk visits.
        /// </summary>
        private volatile bool m_IsUpdating;

        public RulesEngine(ICodeStyleEnforcerRulesService codeStyleEnforcerRulesService)
        {
            m_CodeStyleEnforcerRulesService = codeStyleEnforcerRulesService;
            m_CodeRuleViolations = new Dictionary<LanguageElement, List<ICodeRuleViolation>>();
        }

        public List<ICodeRuleViolation> ApplyRules(LanguageElement languageElement)
        {
            List<ICodeRuleViolation> codeRuleViolations = new List<ICodeRuleViolation>();
            // An element with no known code type gets no rules and an empty list.
            CodeTypes codeType = CodeTypeFactory.GetCodeType(languageElement);
            if (codeType == CodeTypes.None)
                return codeRuleViolations;

            foreach (ICodeRule codeRule in m_CodeStyleEnforcerRulesService.GetRulesForCodeType(codeType))
            {
                ICodeRuleViolation codeRuleViolation = codeRule.ApplyRule(languageElement);
                if (codeRuleViolation != null)
                    codeRuleViolations.Add(codeRuleViolation);
            }

            return codeRuleViolations;
        }

        public IEnumerable<ICodeRuleViolation> GetRuleViolations(LanguageElement languageElement)
        {
            lock (m_Lock)
            {
                List<ICodeRuleViolation> codeRuleViolations;
                if (languageElement != null && m_CodeRuleViolations.TryGetValue(languageElement, out codeRuleViolations))
                    return codeRuleViolations.ToArray();
            }

            // A null element, or one with no stored violations, yields an empty array, never null.
            return new ICodeRuleViolation[0];
        }

        public bool IsActiveDocument(TextDocument textDocument)
        {
            return textDocument != null && textDocument == m_ActiveDocument;
        }

        public void BeginUpdateCodeRuleViolations(LanguageElement languageElement, TextDocument textDocument)
        {
            BeginUpdate(textDocument);
            UpdateCodeRuleViolations(languageElement);
            // Cleared after the walk, so a stop request and a finished update leave the engine in
            // the same state.
            m_IsUpdating = false;
        }

        /// <summary>
        /// Rechecks the siblings from the node before a change to the node after it, both included;
        /// without a node after, up to the last sibling.
        /// </summary>
        public void BeginUpdateCodeRuleViolationsInRange(LanguageElement nodeBefore, LanguageElement nodeAfter, TextDocument textDocument)
        {
            BeginUpdate(textDocument);
            if (nodeBefore.Parent == null)
            {
                UpdateCodeRuleViolations(nodeBefore);
            }
            else
            {
                // Example: siblings A, B, C, D with nodeBefore B and nodeAfter C recheck B and C
                // with their subtrees; with nodeAfter null, B, C and D are rechecked. If nodeAfter
                // comes before nodeBefore, the loop ends at it before the range opens and nothing
                // is rechecked.
                bool isInRange = false;
                foreach (LanguageElement node in nodeBefore.Parent.Nodes)
                {
                    isInRange = isInRange || node == nodeBefore;
                    if (isInRange)
                        UpdateCodeRuleViolations(node);

                    // Tested after the update so nodeAfter itself is rechecked.
                    if (node == nodeAfter)
                        break;
                }
            }

            m_IsUpdating = false;
        }

        public void RemoveCodeRuleViolations(NodeList nodes)
        {
            // The lock is taken once here because the private recursive overload takes none.
            lock (m_Lock)
            {
                foreach (LanguageElement node in nodes)
                    RemoveCodeRuleViolations(node);
            }
        }

        public void ClearCodeRuleViolations()
        {
            lock (m_Lock)
            {
                m_CodeRuleViolations.Clear();
            }

            // With no active document, IsActiveDocument is false for every document until the next
            // update sets one.
            m_ActiveDocument = null;
        }

        public void StopUpdatingCodeRuleViolations()
        {
            m_IsUpdating = false;
        }

        /// <summary>
        /// The violations kept are those of one document, so another document's are dropped first.
        /// </summary>
        private void BeginUpdate(TextDocument textDocument)
        {
            if (textDocument != m_ActiveDocument)
                ClearCodeRuleViolations();

            m_ActiveDocument = textDocument;
            m_IsUpdating = true;
        }

        private void UpdateCodeRuleViolations(LanguageElement languageElement)
        {
            if (!m_IsUpdating)
                return;

            // The rules run outside the lock; only the dictionary write holds it.
            List<ICodeRuleViolation> codeRuleViolations = ApplyRules(languageElement);
            lock (m_Lock)
            {
                if (codeRuleViolations.Count > 0)
                    m_CodeRuleViolations[languageElement] = codeRuleViolations;
                else
                    m_CodeRuleViolations.Remove(languageElement);
            }

            // Children are walked even when the parent has no violations, and each one checks the
            // stop flag first.
            foreach (LanguageElement node in languageElement.Nodes)
                UpdateCodeRuleViolations(node);
        }

        private void RemoveCodeRuleViolations(LanguageElement languageElement)
        {
            // Runs under the lock taken by the public overload and drops the element with its
            // whole subtree.
            m_CodeRuleViolations.Remove(languageElement);
            foreach (LanguageElement node in languageElement.Nodes)
                RemoveCodeRuleViolations(node);
        }
    }
}
