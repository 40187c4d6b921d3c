/*
 * Shows auto-correctable style violations under the caret as smart tags. On each left click in its
 * own view, the tagger asks DXCore for the language elements touching the caret's line. It keeps
 * the engine violations whose range contains the caret, then raises TagsChanged so the editor
 * calls GetTags again. GetTags turns each kept violation into a span carrying that violation's own
 * smart tag actions. The violation list is the state shared between the click handler and GetTags,
 * and Dispose unhooks the click handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.StructuralParser;
using DevExpress.DXCore.Wpf;
using Jalmera.Galritix.CodeStyleEnforcer.Common;
using Jalmera.Galritix.CodeStyleEnforcer.Extensions.Core;
using Jalmera.Galritix.CodeStyleEnforcer.Extensions.Processors;
using log4net;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;

namespace Jalmera.Galritix.CodeStyleEnforcer.Extensions.SmartTags
{
    internal class ViolationSmartTagger : ITagger<ViolationSmartTag>, IDisposable 
    {
        private ITextBuffer m_Buffer;
        private ITextView m_View;
        private ViolationSmartTagTaggerProvider m_Provider;
        private bool m_IsDisposed;
        private CodeStyleEnforcerEngine m_CodeStyleEnforcerEngine;
        private MouseProcessorProvider m_MouseProcessorProvider;
        private static readonly ILog m_Log = LogManager.GetLogger(typeof (ViolationSmartTagger));
        /// <summary>
        /// Rebuilt on every click in this view and read by GetTags; it holds only the violations
        /// found at the last click.
        /// </summary>
        private List<ICodeRuleViolation> m_Violations;
 
        public event EventHandler<SnapshotSpanEventArgs> TagsChanged;
 
        public ViolationSmartTagger(ITextBuffer buffer, ITextView view, ViolationSmartTagTaggerProvider provider, CodeStyleEnforcerEngine codeStyleEnforcerEngine, MouseProcessorProvider mouseProcessorProvider)
        {
            m_Buffer = buffer;
            m_View = view;
            m_Provider = provider;
            m_CodeStyleEnforcerEngine = codeStyleEnforcerEngine;
            m_MouseProcessorProvider = mouseProcessorProvider;
            // The provider's event keeps a reference to this tagger until Dispose removes the
            // handler.
            m_MouseProcessorProvider.MouseLeftButtonDown += OnMouseLeftButtonDown;
            m_Violations = new List<ICodeRuleViolation>();
        }

        private void OnMouseLeftButtonDown(object sender, TextViewMouseEventArgs args)
        {
            // Clicks reported for other views are ignored, so each tagger reacts only to its own
            // view.
            if (m_View != args.View)
            {
                return;
            }

            // Cleared first so violations from an earlier click are never kept; the early returns
            // below leave the list empty.
            m_Violations.Clear();

            if (!CodeRush.IsLoaded)
            {
                m_Log.Error("DXCore is not loaded!"); 
                return;
            }

            var line = m_View.Caret.ContainingTextViewLine;
            if (line == null)
            {
                return;
            }

            // The whole caret line selects candidate nodes; the check against the caret point
            // further down narrows them to what is under the caret.
            var lineExtent = line.Extent;

            var caretPoint = m_View.Caret.Position.BufferPosition;

            var activeSourceFile = CodeRush.Source.ActiveSourceFile;
            var caretSourcePoint = SourceRangeConverter.GetSourcePoint(caretPoint);
            var snapshotSourceRange = SourceRangeConverter.GetSourceRange(m_Buffer.CurrentSnapshot, lineExtent);
            var nodesAffectedByRange = SourceModelUtils.GetNodesAffectedByRange(activeSourceFile, snapshotSourceRange);
            
            foreach (var languageElement in nodesAffectedByRange)
            {
                foreach (var violation in m_CodeStyleEnforcerEngine.GetRuleViolations(languageElement))
                {
                    // Only violations that support auto-correction become tags.
                    if (!violation.IsAutoCorrectionSupported)
                    {
                        continue;
                    }

                    if (violation.Range.Contains(caretSourcePoint))
                    {
                        m_Violations.Add(violation);
                    }
                }
            }

            // The span covers the whole snapshot because old and new violations may lie anywhere;
            // a 500-character snapshot gives the span 0 to 500.
            var span = new SnapshotSpan(m_View.TextSnapshot, new Span(0, m_View.TextSnapshot.Length));
            FireTagsChanged(span);
        }

        public IEnumerable<ITagSpan<ViolationSmartTag>> GetTags(NormalizedSnapshotSpanCollection spans)
        {
            foreach (var violation in m_Violations)
            {
                // Ranges are mapped against the current snapshot on each call, and the requested
                // spans do not filter the result, so every stored violation is returned.
                var snapshotSpan = SourceRangeConverter.GetSnapshotSpan(m_Buffer.CurrentSnapshot, violation.Range);

                yield return new TagSpan<ViolationSmartTag>(snapshotSpan, new ViolationSmartTag(GetSmartTagActions(snapshotSpan, violation)));    
            }            
            
        }

        private ReadOnlyCollection<SmartTagActionSet> GetSmartTagActions(SnapshotSpan span, ICodeRuleViolation codeRuleViolation)
        {              
            // An EdgeInclusive tracking span widens when text is inserted at either edge, so the
            // actions follow the violation's text through later edits.
            var trackingSpan = span.Snapshot.CreateTrackingSpan(span, SpanTrackingMode.EdgeInclusive);                

            var smartTagActionSet = new SmartTagActionSet(codeRuleViolation.GetSmartTagActions(trackingSpan));

            var allActionSets = new List<SmartTagActionSet> {smartTagActionSet};

            return allActionSets.AsReadOnly();
        }
 
        private void FireTagsChanged(SnapshotSpan span)
        {
            // Copying the delegate to a local keeps a handler removed between the null check and
            // the call from causing a null dereference.
            var handler = TagsChanged;
            if (handler != null)
                handler(this, new SnapshotSpanEventArgs(span));
        }
 
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A repeated call returns at once because of the flag; managed cleanup, unhooking the
        /// click handler and dropping the view, runs only when called from Dispose().
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                m_MouseProcessorProvider.MouseLeftButtonDown -= OnMouseLeftButtonDown;
                m_View = null;
            }

            m_IsDisposed = true;
        }
    }
}
