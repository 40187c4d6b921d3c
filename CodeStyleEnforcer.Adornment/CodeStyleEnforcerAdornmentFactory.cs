using System;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Services;
using cs = Jalmera.Galritix.CodeStyleEnforcer.Common.Settings;
namespace Jalmera.Galritix.CodeStyleEnforcer.Adornment
{
    #region Adornment Factory

    /// <summary>
    /// Establishes an <see cref="IAdornmentLayer"/> to place the adornment on and exports the <see cref="IWpfTextViewCreationListener"/>
    /// that instantiates the adornment on the event of a <see cref="IWpfTextView"/>'s creation
    /// </summary>
    [Export(typeof(IWpfTextViewCreationListener))]
    [ContentType("code")]    
    [TextViewRole(PredefinedTextViewRoles.Document)]
    internal sealed class CodeStyleEnforcerAdornmentFactory : IWpfTextViewCreationListener
    {
        #region Adornment Layer Export

        /// <summary>
        /// Defines the adornment layer for the adornment. This layer is ordered
        /// after the selection layer in the Z-order
        /// </summary>
        [Export(typeof(AdornmentLayerDefinition))]
        [Name("CodeStyleEnforcerAdornment")]
        [Order(After = PredefinedAdornmentLayers.Selection, Before = PredefinedAdornmentLayers.Text)]
        [TextViewRole(PredefinedTextViewRoles.Document)]
        public AdornmentLayerDefinition editorAdornmentLayer;

        #endregion Adornment Layer Export

        #region Private Fields

        /// <summary>
        /// One engine is shared by every text view this factory creates, so rule violations and
        /// parse-event subscriptions exist once, not per view.
        /// </summary>
        private global::CodeStyleEnforcerAdornment.Core.CodeStyleEnforcerEngine m_CodeStyleEnforcerEngine;

        #endregion Private Fields

        #region Import

	   	[Import] internal Microsoft.VisualStudio.Shell.SVsServiceProvider ServiceProvider { get; set; }

        #endregion Import

        #region IWpfTextViewCreationListener Members

        /// <summary>
        /// Called when a text view having matching roles is created over a data buffer having a matching content type.
        /// Instantiates a CodeStyleEnforcerAdornment manager when the text view is created.
        /// </summary>
        /// <param name="textView">The <see cref="IWpfTextView"/> upon which the adornment should be placed</param>
        public void TextViewCreated(IWpfTextView textView)
        {
            // The rules service is looked up on every view creation, but only the first successful
            // lookup is used to build the shared engine.
            ICodeStyleEnforcerRulesService rulesService = ServiceProvider.GetService(typeof(SCodeStyleEnforcerRulesService)) as ICodeStyleEnforcerRulesService;

            // Without the rules service no engine can be built, so view creation fails here
            // instead of attaching an adornment with nothing to query.
            if (rulesService == null)
            {
                throw new InvalidOperationException("ICodeStyleEnforcerRulesService cannot be null.");
            }

            // The engine subscribes to global DXCore events in its constructor, so building it
            // once keeps those handlers from being registered again for every new view.
            if (m_CodeStyleEnforcerEngine == null)
            {
                m_CodeStyleEnforcerEngine = new global::CodeStyleEnforcerAdornment.Core.CodeStyleEnforcerEngine(rulesService);
            }

            // The instance is not stored; it stays alive through its own LayoutChanged
            // subscription on the view.
            new CodeStyleEnforcerAdornment(textView, m_CodeStyleEnforcerEngine);
        }    

        #endregion IWpfTextViewCreationListener Members
    }

    #endregion Adornment Factory
}
