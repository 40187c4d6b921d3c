/*
 * Keeps a per-document set of code rule violations in step with the code parser and hands them out
 * per language element. The constructor wires three parser and editor events to a rules engine:
 * before each parse, updating is halted; after each parse, violations are rebuilt for the whole
 * file or only for the changed range; on activating another view, the set is cleared and rebuilt
 * for the newly shown document. Documents whose language is unsupported, or whose project is not
 * marked active in local settings, get an empty set instead.
 */
using System.Collections.Generic;

using log4net;

using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.StructuralParser;

using EnvDTE;
using TextDocument = DevExpress.CodeRush.Core.TextDocument;

using Jalmera.Galritix.CodeStyleEnforcer.Common;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Services;
using cs = Jalmera.Galritix.CodeStyleEnforcer.Common.Settings;

namespace CodeStyleEnforcerAdornment.Core
{
    public class CodeStyleEnforcerEngine : System.IDisposable
    {
        #region Constructor

        public CodeStyleEnforcerEngine(ICodeStyleEnforcerRulesService codeStyleEnforcerRulesService)
        {
            m_RulesEngine = new RulesEngine(codeStyleEnforcerRulesService);

            m_SupportedLanguageService = new SupportedLanguageService();

            // These subscriptions are the only link to the parser; Dispose removes the same three
            // handlers, so the engine stops reacting once disposed.
            EventNexus.TextViewActivated += OnTextViewActivated;
            EventNexus.BeforeParse += OnBeforeParse;
            EventNexus.AfterParse += OnAfterParse;
        }

        #endregion Constructor

        #region Private properties

        /// <summary>
        /// Yields the first of the active solution projects, or null when that list is empty.
        /// </summary>
        private Project ActiveProject
        {
            get
            {
                DTE applicationObject = CodeRush.ApplicationObject;

                object[] objects = applicationObject.ActiveSolutionProjects as object[];

                if (objects.Length == 0)
                {
                    return null;
                }

                return objects[0] as Project;
            }
        }

        #endregion Private properties

        #region Private methods

        /// <summary>
        /// Returns true after clearing all held violations, so the caller skips analysis; returns
        /// false only when the project is active and the document's language is supported.
        /// </summary>
        private bool IgnoreDocumentIfUnsupportedOrInactive(TextDocument textDocument)
        {
            Project project = textDocument.GetProject();

            bool active = cs.LocalSettings.Instance.GetActiveState(project);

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

            // Halts the violation update started after an earlier parse, so it is not running
            // while the document is being reparsed.
            m_RulesEngine.StopUpdatingCodeRuleViolations();
        }
        
        private void OnAfterParse(AfterParseEventArgs ea)
        {
            m_Log.DebugFormat("OnAfterParse ({0})", ea.ParseType.ToString());
            
            if (IgnoreDocumentIfUnsupportedOrInactive(ea.TextDocument))
            {
                return;
            }

            // A full parse replaces everything: old violations are dropped and the whole parse
            // result is scanned again.
            if (ea.ParseType == ParseType.Full)
            {
                m_RulesEngine.ClearCodeRuleViolations();
                
                m_RulesEngine.BeginUpdateCodeRuleViolations(ea.ParseResult, ea.TextDocument);

                return;
            }

            // An incremental parse first drops violations of deleted nodes, then rescans only
            // between NodeBefore and NodeAfter, or the whole result when NodeBefore is null.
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

        private void OnTextViewActivated(TextViewEventArgs ea)
        {
            m_Log.Debug("OnTextViewActivated");
            
            DevExpress.CodeRush.Core.TextView textView = ea.TextView;
           
            if (!IsParsed(ea.TextView.TextDocument))
            {
                return;
            }

            // The document already being tracked keeps its violations instead of being rescanned
            // on every activation.
            if (m_RulesEngine.IsActiveDocument(textView.TextDocument))
            {                
                return;
            }

            if (IgnoreDocumentIfUnsupportedOrInactive(textView.TextDocument))
            {                
                return;
            }

            m_RulesEngine.ClearCodeRuleViolations();

            m_RulesEngine.BeginUpdateCodeRuleViolations(textView.FileNode, textView.TextDocument);
        }

        private bool IsParsed(TextDocument textDocument)
        {
            // Both a fully valid and a fast-scanned parse state count as parsed; every other state
            // returns false.
            if (textDocument.ParseState == DocumentParseState.Valid || textDocument.ParseState == DocumentParseState.FastScanned)
            {
                return true;
            }

            return false;
        }

        #endregion Private methods

        #region Public methods

        public IEnumerable<ICodeRuleViolation> GetRuleViolations(LanguageElement languageElement)
        {
            return m_RulesEngine.GetRuleViolations(languageElement);
        }

        #endregion Public methods

        #region IDisposable Members

        /// <summary>
        /// Explicit implementation, so it is only callable through an IDisposable reference.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            EventNexus.TextViewActivated -= OnTextViewActivated;
            EventNexus.BeforeParse -= OnBeforeParse;
            EventNexus.AfterParse -= OnAfterParse;
        }

        #endregion IDisposable Members

        #region Private fields

        private static readonly ILog m_Log = LogManager.GetLogger(typeof(CodeStyleEnforcerAdornment.Core.CodeStyleEnforcerEngine));

        private SupportedLanguageService m_SupportedLanguageService;
        private RulesEngine m_RulesEngine;

        #endregion Private fields
    }
}
