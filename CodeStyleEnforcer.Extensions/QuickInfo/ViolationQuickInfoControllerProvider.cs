/*
 * Exports, through MEF, the controller provider for text content. Each view gets its own
 * ViolationQuickInfoController, which reaches the imported quick-info broker through this
 * provider.
 */
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Jalmera.Galritix.CodeStyleEnforcer.Extensions.QuickInfo
{
    [Export(typeof(IIntellisenseControllerProvider))]
    [Name("Code Style Enforcer Violation QuickInfo Controller")]
    [ContentType("text")]
    class ViolationQuickInfoControllerProvider : IIntellisenseControllerProvider
    {
        /// <summary>
        /// Set by MEF on composition; the controllers read it on every hover.
        /// </summary>
        [Import]
        internal IQuickInfoBroker QuickInfoBroker { get; set; }

        public IIntellisenseController TryCreateIntellisenseController(ITextView textView, IList<ITextBuffer> subjectBuffers)
        {
            return new ViolationQuickInfoController(textView, subjectBuffers, this);
        }
    }
}
