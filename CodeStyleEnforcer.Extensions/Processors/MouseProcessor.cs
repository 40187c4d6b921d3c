using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using System;
using System.Windows;
using System.Windows.Input;

namespace Jalmera.Galritix.CodeStyleEnforcer.Extensions.Processors
{
    /// <summary>
    /// Carries the view, the button and the position of a mouse press from a MouseProcessor to the
    /// provider's subscribers.
    /// </summary>
    class TextViewMouseEventArgs : EventArgs
    {
        public TextViewMouseEventArgs(ITextView view, MouseButton mouseButton, Point point)
        {
            View = view;
            MouseButton = mouseButton;
            Point = point;
        }

        /// <summary>
        /// Gets the text view where the event took place.
        /// </summary>
        public ITextView View { get; private set; }

        /// <summary>
        /// Gets how the mouse button state for the mouse event.
        /// </summary>
        public MouseButton MouseButton { get; private set; }

        /// <summary>
        /// Gets the point within the text view where the mouse interaction took place.
        /// </summary>
        public Point Point { get; private set; }
    }

    /// <summary>
    /// Mouse processor which provides code marker screen real estate information.
    /// </summary>
    class MouseProcessor : MouseProcessorBase
    {
        #region Private Data

        IWpfTextView m_TextView;
        MouseProcessorProvider m_MouseProcessorProvider;

        #endregion Private Data

        #region Constructor

        /// <summary>
        /// One processor per view; it forwards to the shared provider so subscribers only need to
        /// listen to the provider.
        /// </summary>
        public MouseProcessor(MouseProcessorProvider mouseProcessorProvider, IWpfTextView textView)
        {
            m_TextView = textView;
            m_MouseProcessorProvider = mouseProcessorProvider;
        }

        #endregion Constructor

        #region Overridden members

        /// <summary>
        /// Retrieve the position and the layout of the text view when the mouse left button goes down.
        /// </summary>
        /// <param name="e"></param>
        public override void PostprocessMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // The position is relative to the view's visual element, not to the screen or the
            // text.
            m_MouseProcessorProvider.FireMouseLeftButtonDown(m_TextView, e.ChangedButton, e.GetPosition(m_TextView.VisualElement));
            base.PostprocessMouseLeftButtonDown(e);
        }

        #endregion Overridden members
    }
}
