using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using System;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Text.Classification;
using System.Windows;
using System.Windows.Input;

namespace Jalmera.Galritix.CodeStyleEnforcer.Extensions.Processors
{
    /// <summary>
    /// Provide a code marker processor to answer for the view.
    /// </summary>
    [Export(typeof(IMouseProcessorProvider))]
    [Name("CodeStyleEnforcerMouseProcessorProvider")]
    [Order(Before = "VisualStudioMouseProcessor")]
    [TextViewRole(PredefinedTextViewRoles.Interactive)]
    [ContentType("code")]
    class MouseProcessorProvider : IMouseProcessorProvider
    {
        #region MouseLeftButtonDown event

        /// <summary>
        /// MouseDown event.
        /// </summary>
        internal event EventHandler<TextViewMouseEventArgs> MouseLeftButtonDown;

        #endregion MouseDown event

        #region IMouseProcessorProvider Members

        /// <summary>
        /// Retrieve the mouse processor.
        /// </summary>
        /// <param name="wpfTextView">The text view which the processor will use.</param>
        /// <returns>The processor.</returns>
        public IMouseProcessor GetAssociatedProcessor(IWpfTextView wpfTextView)
        {
            // Returning null tells the editor not to attach a processor to this view.
            if (wpfTextView == null)
            {
                return null;
            }

            return new MouseProcessor(this, wpfTextView);
        }

        #endregion IMouseProcessorProvider Members

        /// <summary>
        /// Fire MouseDown event.
        /// </summary>
        internal void FireMouseLeftButtonDown(ITextView view, MouseButton mouseButton, Point point)
        {
            // Copied to a local so that a handler removed between the check and the call cannot
            // cause a null invocation.
            var eventHandler = MouseLeftButtonDown;
            if (eventHandler != null)
            {
                var args = new TextViewMouseEventArgs(view, mouseButton, point);
                eventHandler(this, args);
            }
        }
    }
}
