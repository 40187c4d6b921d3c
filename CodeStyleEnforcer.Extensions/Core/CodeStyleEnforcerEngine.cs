/*
 * Keeps a RulesEngine's set of code-rule violations in step with DXCore parsing and serves them to
 * the editor extensions. Parser and view events are subscribed only while the rules service is
 * active, and its Activated and Deactivated events switch them on and off. A full parse clears and
 * rebuilds all violations. A partial parse removes those of deleted nodes and rechecks the changed
 * range. Activating a parsed document other than the current one restarts the update for it.
 * Documents in inactive projects or unsupported languages clear the violations instead.
 */
using System;
using System.Collections.Generic;
using Jalmera.Galritix.CodeStyleEnforcer.Common;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Services;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Settings;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.StructuralParser;

namespace Jalmera.Galritix.CodeStyleEnforcer.Extensions.Core
{
    class CodeStyleEnforcerEngine : IDisposable
    {
        public CodeStyleEnforcerEngine(ICodeStyleEnforcerRulesService codeStyleEnforcerRulesService)
        {
            m_RulesEngine = new RulesEngine(codeStyleEnforcerRulesService);
            m_CodeStyleEnforcerRulesService = codeStyleEnforcerRulesService;
            m_SupportedLanguageService = new SupportedLanguageService();

            // If the service starts inactive, nothing is hooked until Activated fires.
            if (codeStyleEnforcerRulesService.IsActive)
            {
                HookupParserEvents();
            }

            codeStyleEnforcerRulesService.Activated += OnActivated;
            codeStyleEnforcerRulesService.Deactivated += OnDeactivated;
        }

        /// <summary>
        /// Returns true, after clearing all violations, when the document's project is not active
        /// in LocalSettings or its language is unsupported. Callers then stop handling the event,
        /// so nothing stays shown for such a document.
        /// </summary>
        private bool IgnoreDocumentIfUnsupportedOrInactive(TextDocument textDocument)
        {
            var project = textDocument.GetProject();
            var active = LocalSettings.Instance.GetActiveState(project);

            if (active && m_SupportedLanguageService.IsDocumentSupported(textDocument))
            {
                return false;
            }
            
            m_Log.DebugFormat("Language '{0}' in document '{1}' is not supported or the project isn't active.", textDocument.Language, textDocument.Name);
            m_RulesEngine.ClearCodeRuleViolations();
            return true;
        }

        private void OnBeforeParse(BeforeParseEventArgs ea)
        {
            m_Log.DebugFormat("OnBeforeParse ({0})", ea.ParseType.ToString());

            // Every parse stops updates first; OnAfterParse restarts them with a Begin call unless
            // the document is ignored.
            m_RulesEngine.StopUpdatingCodeRuleViolations();
        }

        private void OnAfterParse(AfterParseEventArgs ea)
        {
            m_Log.DebugFormat("OnAfterParse ({0})", ea.ParseType.ToString());

            if (IgnoreDocumentIfUnsupportedOrInactive(ea.TextDocument))
            {
                return;
            }

            // For a full parse, the old violations are cleared before the whole parse result is
            // checked. For other parses, only violations of deleted nodes are removed. Then the
            // range from NodeBefore to NodeAfter is rechecked, or the whole parse result when
            // NodeBefore is null.
            if (ea.ParseType == ParseType.Full)
            {
                m_RulesEngine.ClearCodeRuleViolations();
                m_RulesEngine.BeginUpdateCodeRuleViolations(ea.ParseResult, ea.TextDocument);
            }
            else
            {
                m_RulesEngine.RemoveCodeRuleViolations(ea.DeletedNodes);
                if (ea.NodeBefore != null)
                {
                    m_RulesEngine.BeginUpdateCodeRuleViolationsInRange(ea.NodeBefore, ea.NodeAfter, ea.TextDocument);
                }
                else
                {
                    m_RulesEngine.BeginUpdateCodeRuleViolations(ea.ParseResult, ea.TextDocument);
                }
            }
        }

        private void OnTextViewActivated(TextViewEventArgs ea)
        {
            m_Log.Debug("OnTextViewActivated");

            TextView textView = ea.TextView;
            // A document not yet parsed, or a null one, is left to OnAfterParse, which runs once
            // parsing finishes.
            if (!IsParsed(ea.TextView.TextDocument))
            {
                // Handled by AfterParse.
                return;
            }
            
            // Reactivating the document whose violations RulesEngine already holds keeps them as
            // they are.
            if (m_RulesEngine.IsActiveDocument(textView.TextDocument))
            {
                return;
            }

            if (IgnoreDocumentIfUnsupportedOrInactive(textView.TextDocument))
            {
                m_RulesEngine.ClearCodeRuleViolations();
                return;
            }

            m_RulesEngine.BeginUpdateCodeRuleViolations(textView.FileNode, textView.TextDocument);
        }

        private bool IsParsed(TextDocument textDocument)
        {
            if (textDocument == null)
            {
                return false;
            }

            // Only Complete and Analyzed count as parsed; every other state returns false.
            if (textDocument.ParseState == DocumentParseState.Complete ||
                textDocument.ParseState == DocumentParseState.Analyzed)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Used by the adornment and the quick-info source for each node they look up.
        /// </summary>
        public IEnumerable<ICodeRuleViolation> GetRuleViolations(LanguageElement languageElement)
        {
            return m_RulesEngine.GetRuleViolations(languageElement);
        }

        private void HookupParserEvents()
        {
            EventNexus.TextViewActivated += OnTextViewActivated;
            EventNexus.BeforeParse += OnBeforeParse;
            EventNexus.AfterParse += OnAfterParse;
        }

        private void UnhookParserEvents()
        {
            EventNexus.TextViewActivated -= OnTextViewActivated;
            EventNexus.BeforeParse -= OnBeforeParse;
            EventNexus.AfterParse -= OnAfterParse;
        }

        private void OnActivated(object sender, EventArgs e)
        {
            HookupParserEvents();
        }

        private void OnDeactivated(object sender, EventArgs e)
        {
            UnhookParserEvents();
            // Clearing here leaves no violations shown once the service is inactive.
            m_RulesEngine.ClearCodeRuleViolations();
        }

        void IDisposable.Dispose()
        {
            // Unhooks the parser events and the Activated and Deactivated subscriptions, so a later
            // activation does not hook a disposed engine up again.
            UnhookParserEvents();
            m_CodeStyleEnforcerRulesService.Activated -= OnActivated;
            m_CodeStyleEnforcerRulesService.Deactivated -= OnDeactivated;
        }

        private RulesEngine m_RulesEngine;
        private ICodeStyleEnforcerRulesService m_CodeStyleEnforcerRulesService;
        private SupportedLanguageService m_SupportedLanguageService;

        private static readonly log4net.ILog m_Log = log4net.LogManager.GetLogger(typeof(CodeStyleEnforcerEngine));
    }
}
