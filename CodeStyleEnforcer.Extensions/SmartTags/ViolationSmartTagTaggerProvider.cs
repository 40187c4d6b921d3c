/*
 * Builds the smart-tag tagger for code views through MEF, and only for a view's own top buffer. It
 * also needs a MouseProcessorProvider among the imported mouse processor providers. That provider
 * and an engine from CodeStyleEnforcerEngineFactory are passed into a new ViolationSmartTagger,
 * which watches clicks and reports violations.
 */
using System.ComponentModel.Composition;
using System.Linq;
using Jalmera.Galritix.CodeStyleEnforcer.Extensions.Core;
using Jalmera.Galritix.CodeStyleEnforcer.Extensions.Processors;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Operations;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;

namespace Jalmera.Galritix.CodeStyleEnforcer.Extensions.SmartTags
{
    [Export(typeof(IViewTaggerProvider))]
    [ContentType("code")]
    [TagType(typeof(SmartTag))]
    [Order(Before="default")]
    internal class ViolationSmartTagTaggerProvider : IViewTaggerProvider
    {
        [Import(typeof(ITextStructureNavigatorSelectorService))]
        internal ITextStructureNavigatorSelectorService NavigatorService { get; set; }

        [Import]
        internal SVsServiceProvider ServiceProvider { get; set; }

        [ImportMany]
        internal IMouseProcessorProvider[] MouseProcessorProviders { get; set; }
        
        public ITagger<T> CreateTagger<T>(ITextView textView, ITextBuffer buffer) where T : ITag
        {
            if (buffer == null || textView == null)
            {
                return null;
            }

            // Buffers other than the view's own text buffer get no tagger, so at most one tagger
            // serves each view.
            if (buffer != textView.TextBuffer)
                return null;
            
            // Only the concrete MouseProcessorProvider raises the click events the tagger relies
            // on; without it no tagger is made.
            var mouseProcessorProvider = MouseProcessorProviders.OfType<MouseProcessorProvider>().FirstOrDefault();
            if (mouseProcessorProvider == null)
            {
                return null;
            }

            var codeStyleEnforcerEngine = CodeStyleEnforcerEngineFactory.GetEngine(ServiceProvider);

            // The as-cast yields null when ITagger<ViolationSmartTag> cannot serve as ITagger<T>
            // for the requested T.
            return new ViolationSmartTagger(buffer, textView, this, codeStyleEnforcerEngine, mouseProcessorProvider) as ITagger<T>;
        }
    }
}
