using DevExpress.CodeRush.Core;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    /// <summary>
    /// The rules are written for C#, so only C# documents are checked.
    /// </summary>
    public class SupportedLanguageService
    {
        private const string CSharpLanguage = "CSharp";

        public bool IsDocumentSupported(IDocument document)
        {
            return document != null && document.Language == CSharpLanguage;
        }
    }
}
