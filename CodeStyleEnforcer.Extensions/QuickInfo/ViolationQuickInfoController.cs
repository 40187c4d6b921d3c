/*
 * Opens a quick-info session when the mouse hovers over text in one of the view's subject buffers,
 * so quick-info sources such as ViolationQuickInfoSource can fill it. The hover position is mapped
 * down the buffer graph. A session is triggered only when none is already active for the view.
 */
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Utilities;

namespace Jalmera.Galritix.CodeStyleEnforcer.Extensions.QuickInfo
{
    class ViolationQuickInfoController : IIntellisenseController
    {
        ITextView m_TextView;
        IList<ITextBuffer> m_SubjectBuffers;
        IQuickInfoSession m_Session;
        ViolationQuickInfoControllerProvider m_Provider;

        internal ViolationQuickInfoController(ITextView textView, IList<ITextBuffer> subjectBuffers, ViolationQuickInfoControllerProvider provider)
        {
            m_TextView = textView;
            m_SubjectBuffers = subjectBuffers;
            m_Provider = provider;

            m_TextView.MouseHover += OnTextViewMouseHover;
        }

        private void OnTextViewMouseHover(object sender, MouseHoverEventArgs e)
        {
            //locate the mouse position
            SnapshotPoint? point = m_TextView.BufferGraph.MapDownToFirstMatch
                                    (new SnapshotPoint(m_TextView.TextSnapshot, e.Position),
                                    PointTrackingMode.Positive,
                                    snapshot => m_SubjectBuffers.Contains(snapshot.TextBuffer),
                                    PositionAffinity.Predecessor);

            // Null when the hover position maps to none of the subject buffers; nothing is
            // triggered then.
            if (point == null)
                return;

            if (!m_Provider.QuickInfoBroker.IsQuickInfoActive(m_TextView))
            {
                // A Positive tracking point keeps its place as text is edited, and passing true
                // makes the session track the mouse.
                ITrackingPoint triggerPoint = point.Value.Snapshot.CreateTrackingPoint(point.Value.Position, PointTrackingMode.Positive);
                m_Session = m_Provider.QuickInfoBroker.TriggerQuickInfo(m_TextView, triggerPoint, true);
            }
        }

        /// <summary>
        /// Only the view this controller was built for is unhooked; after that m_TextView is null.
        /// </summary>
        public void Detach(ITextView textView)
        {
            if (m_TextView == textView)
            {
                m_TextView.MouseHover -= this.OnTextViewMouseHover;
                m_TextView = null;
            }
        }

        /// <summary>
        /// m_SubjectBuffers is not changed by these notifications.
        /// </summary>
        public void ConnectSubjectBuffer(ITextBuffer subjectBuffer)
        {
        }

        public void DisconnectSubjectBuffer(ITextBuffer subjectBuffer)
        {
        }
    }

}
