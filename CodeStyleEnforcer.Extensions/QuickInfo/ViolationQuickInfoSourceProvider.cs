/*
 * Exports, through MEF, the quick-info source provider for code content, ordered before the
 * default quick info presenter. Each buffer gets its own ViolationQuickInfoSource, all bound to
 * the engine from CodeStyleEnforcerEngineFactory.
 */
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Operations;
using Microsoft.VisualStudio.Utilities;
using Jalmera.Galritix.CodeStyleEnforcer.Extensions.Core;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Shell;

namespace Jalmera.Galritix.CodeStyleEnforcer.Extensions.QuickInfo
{
    [Export(typeof(IQuickInfoSourceProvider))]
    [Name("Code Style Enforcer Violation QuickInfo Source")]
    [Order(Before = "Default Quick Info Presenter")]
    [ContentType("code")]
    class ViolationQuickInfoSourceProvider : IQuickInfoSourceProvider
    {
        [Import]
        internal ITextStructureNavigatorSelectorService NavigatorService { get; set; }

        [Import]
        internal ITextBufferFactoryService TextBufferFactoryService { get; set; }

        [Import]
        internal SVsServiceProvider ServiceProvider { get; set; }

        public IQuickInfoSource TryCreateQuickInfoSource(ITextBuffer textBuffer)
        {
            // GetEngine throws InvalidOperationException when the rules service cannot be obtained
            // from ServiceProvider.
            return new ViolationQuickInfoSource(this, textBuffer, CodeStyleEnforcerEngineFactory.GetEngine(ServiceProvider));
        }
    }
}
