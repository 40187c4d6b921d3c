/*
 * Two smart tag actions for a naming violation: one rewrites the tracked text with the valid name,
 * and the other hands the rename to the host's Refactor.Rename command. Both are always enabled
 * and show the valid name in their label.
 */
using DevExpress.CodeRush.Core;

using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.SmartTags
{
    /// <summary>
    /// Replaces the violating name in its buffer with the valid name.
    /// </summary>
    public class RenameSmartTagAction : ISmartTagAction
    {
        private ITrackingSpan m_TrackingSpan;
        private string m_ValidName;

        public RenameSmartTagAction(ITrackingSpan trackingSpan, string validName)
        {
            m_TrackingSpan = trackingSpan;
            m_ValidName = validName;
        }

        public string ValidName
        {
            get { return m_ValidName; }
        }

        public virtual string DisplayText
        {
            get { return string.Format("Rename to '{0}'", m_ValidName); }
        }

        public bool IsEnabled
        {
            get { return true; }
        }

        public virtual void Invoke()
        {
            ITextBuffer buffer = m_TrackingSpan.TextBuffer;
            // The tracking span is mapped to the buffer's current snapshot, so edits made since
            // the tag was built move it to the name's present position.
            buffer.Replace(m_TrackingSpan.GetSpan(buffer.CurrentSnapshot), m_ValidName);
        }
    }

    /// <summary>
    /// Starts Visual Studio's rename refactoring, with its preview, on the name under the caret.
    /// </summary>
    public class RenameWithPreviewSmartTagAction : RenameSmartTagAction
    {
        public RenameWithPreviewSmartTagAction(ITrackingSpan trackingSpan, string validName)
            : base(trackingSpan, validName)
        {
        }

        public override string DisplayText
        {
            get { return string.Format("Rename to '{0}' with preview...", ValidName); }
        }

        public override void Invoke()
        {
            // Neither the span nor ValidName is passed to the command; here ValidName serves only
            // the display text.
            CodeRush.ApplicationObject.ExecuteCommand("Refactor.Rename", string.Empty);
        }
    }
}
