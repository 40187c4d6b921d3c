/*
 * Supplies quick-info tooltips for code-rule violations at the hovered point. The trigger point
 * becomes a zero-length DXCore source range, and the nodes touched by its whole line in the active
 * source file are looked up. Each violation of those nodes whose range contains the point adds its
 * tooltip to the session content. It works only when DXCore is loaded and the subject buffer's
 * file is the active source file.
 */
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using System;
using System.Collections.Generic;
using DevExpress.DXCore.Wpf;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.StructuralParser;
using Jalmera.Galritix.CodeStyleEnforcer.Common;
using Jalmera.Galritix.CodeStyleEnforcer.Extensions.Core;

namespace Jalmera.Galritix.CodeStyleEnforcer.Extensions.QuickInfo
{
    class ViolationQuickInfoSource : IQuickInfoSource
    {
        private static readonly log4net.ILog m_Log = log4net.LogManager.GetLogger(typeof(ViolationQuickInfoSource));

        public ViolationQuickInfoSource(ViolationQuickInfoSourceProvider provider, ITextBuffer subjectBuffer, CodeStyleEnforcerEngine codeStyleEnforcerEngine)
        {
            m_Provider = provider;
            m_SubjectBuffer = subjectBuffer;
            m_CodeStyleEnforcerEngine = codeStyleEnforcerEngine;
        }

        /// <summary>
        /// Adds the tooltip of every violation whose range contains the trigger point and makes
        /// the last such violation the applicable span.
        /// </summary>
        public void AugmentQuickInfoSession(IQuickInfoSession session, IList<object> qiContent, out ITrackingSpan applicableToSpan)
        {
            // Left null when no violation contains the point, so the session gets no applicable
            // span from this source.
            applicableToSpan = null;

            if (!DevExpress.CodeRush.Core.CodeRush.IsLoaded)
            {
                // AugmentQuickInfoSession can get called at start up. 
                m_Log.Error("DXCore is not loaded!");
                return;
            }

            SnapshotPoint? triggerPoint = session.GetTriggerPoint(m_SubjectBuffer.CurrentSnapshot);
            if (!triggerPoint.HasValue)
            {
                // No trigger point in this buffer's current snapshot means there is nothing to
                // look up.
                return;
            }

            ITextSnapshot currentSnapshot = triggerPoint.Value.Snapshot;
            // The zero-length span turns the point into an empty source range, which a violation's
            // range must contain to match.
            var snapshotSpan = new SnapshotSpan(triggerPoint.Value, 0);
            var sourceRange = SourceRangeConverter.GetSourceRange(snapshotSpan);
            
            SourceFile sourceFile = CodeRush.Source.ActiveSourceFile;
            // The tree and the engine's violations are the active document's, so a buffer of another
            // document, such as the inactive one of two side-by-side editors, gets no tooltip.
            ITextDocument textDocument;
            // The third argument makes the path comparison ignore case, so paths differing only in
            // letter case count as the same file.
            if (sourceFile == null || !m_SubjectBuffer.Properties.TryGetProperty(typeof(ITextDocument), out textDocument)
                || string.Compare(textDocument.FilePath, sourceFile.FilePath, true) != 0)
            {
                return;
            }

            var snapshotLine = triggerPoint.Value.GetContainingLine();
            var lineSourceRange = SourceRangeConverter.GetSourceRange(m_SubjectBuffer.CurrentSnapshot, snapshotLine.Extent.Span);
            // Looking up by the whole line, rather than by the point alone, gathers every node
            // that touches that line.
            var languageElements = SourceModelUtils.GetNodesAffectedByRange(sourceFile, lineSourceRange);

            foreach (var languageElement in languageElements)
            {
                var codeRuleViolations = m_CodeStyleEnforcerEngine.GetRuleViolations(languageElement);

                foreach (var codeRuleViolation in codeRuleViolations)
                {
                    var displaySourceRange = codeRuleViolation.Range;
                    if (displaySourceRange.Contains(sourceRange))
                    {
                        SnapshotSpan displayRuleSnapshotSpan = SourceRangeConverter.GetSnapshotSpan(m_SubjectBuffer.CurrentSnapshot, codeRuleViolation.Range);
                        // Each match overwrites the span, so with several matches the last one
                        // found is applicable. EdgeInclusive lets the span grow with text typed at
                        // either edge.
                        applicableToSpan = currentSnapshot.CreateTrackingSpan(displayRuleSnapshotSpan, SpanTrackingMode.EdgeInclusive);
                        qiContent.Add(codeRuleViolation.Tooltip);
                    }
                }
            }
        }

        #region IDisposable Support

        private bool m_IsDisposed;
        private ViolationQuickInfoSourceProvider m_Provider;
        private ITextBuffer m_SubjectBuffer;
        private CodeStyleEnforcerEngine m_CodeStyleEnforcerEngine;

        /// <summary>
        /// Only the first call does anything; it sets m_IsDisposed and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            if (!m_IsDisposed)
            {
                GC.SuppressFinalize(this);
                m_IsDisposed = true;
            }
        }

        #endregion
    }
}
