/*
 * Registers, through MEF, the adornment layer used for violation underlines and a listener that
 * gives every document view of code content its own ViolationAdornment, all sharing the engine
 * from CodeStyleEnforcerEngineFactory.
 */
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using Jalmera.Galritix.CodeStyleEnforcer.Extensions.Core;

namespace Jalmera.Galritix.CodeStyleEnforcer.Extensions.Adornments
{
    [Export(typeof(IWpfTextViewCreationListener))]
    [TextViewRole(PredefinedTextViewRoles.Document)]
    [ContentType("code")]
    internal sealed class ViolationAdornmentFactory : IWpfTextViewCreationListener
    {
        /// <summary>
        /// Defines the adornment layer for the scarlet adornment. This layer is ordered
        /// after the selection layer in the Z-order
        /// </summary>
        [Export(typeof(AdornmentLayerDefinition))]
        [Name("Code Style Enforcer Violation Adornment")]
        [Order(After = PredefinedAdornmentLayers.Selection, Before = PredefinedAdornmentLayers.Text)]
        [TextViewRole(PredefinedTextViewRoles.Document)]
        public AdornmentLayerDefinition editorAdornmentLayer = null;

        [Import]
        internal SVsServiceProvider ServiceProvider { get; set; }

        #region IWpfTextViewCreationListener Members

        public void TextViewCreated( IWpfTextView textView)
        {
            // The new object is not stored; GetEngine throws InvalidOperationException when the
            // rules service is unavailable.
            new ViolationAdornment(textView, CodeStyleEnforcerEngineFactory.GetEngine( ServiceProvider));
        }

        #endregion
    }
}
