// Stand-in for DXCore's host services (DevExpress.CodeRush.Core): documents, views, parse events and the CodeRush state the Host sets.
using System;
using System.Collections.Generic;
using System.IO;
using DevExpress.CodeRush.StructuralParser;

namespace DevExpress.CodeRush.Core
{
    public interface IDocument
    {
        string Language { get; }

        string Name { get; }
    }

    public enum DocumentParseState
    {
        NotParsed,
        FastScanned,
        Valid,
        Complete,
        Analyzed
    }

    public enum ParseType
    {
        Full,
        Partial
    }

    public class TextDocument : IDocument
    {
        private readonly EnvDTE.Project m_Project;

        public TextDocument(string fullName, SourceFile fileNode, EnvDTE.Project project)
        {
            FullName = fullName;
            FileNode = fileNode;
            m_Project = project;
            // This stub never parses text: a document built with a file node counts as Complete at
            // once, and one without it stays NotParsed.
            ParseState = fileNode == null ? DocumentParseState.NotParsed : DocumentParseState.Complete;
        }

        public string FullName { get; private set; }

        public string Name
        {
            get { return Path.GetFileName(FullName); }
        }

        public string Language
        {
            get
            {
                string extension = Path.GetExtension(FullName).ToLowerInvariant();
                if (extension == ".cs")
                {
                    return "CSharp";
                }
                return extension == ".vb" ? "Basic" : "Plain Text";
            }
        }

        public DocumentParseState ParseState { get; set; }

        public SourceFile FileNode { get; internal set; }

        public EnvDTE.Project GetProject()
        {
            return m_Project;
        }
    }

    public class TextView
    {
        public TextView(TextDocument textDocument)
        {
            TextDocument = textDocument;
        }

        public TextDocument TextDocument { get; private set; }

        public SourceFile FileNode
        {
            get { return TextDocument == null ? null : TextDocument.FileNode; }
        }
    }

    public class TextViewEventArgs : EventArgs
    {
        public TextViewEventArgs(TextView textView)
        {
            TextView = textView;
        }

        public TextView TextView { get; private set; }
    }

    public class BeforeParseEventArgs : EventArgs
    {
        public BeforeParseEventArgs(ParseType parseType, TextDocument textDocument)
        {
            ParseType = parseType;
            TextDocument = textDocument;
        }

        public ParseType ParseType { get; private set; }

        public TextDocument TextDocument { get; private set; }
    }

    public class AfterParseEventArgs : EventArgs
    {
        public AfterParseEventArgs(ParseType parseType, TextDocument textDocument, LanguageElement parseResult)
            : this(parseType, textDocument, parseResult, null, null, null)
        {
        }

        public AfterParseEventArgs(ParseType parseType, TextDocument textDocument, LanguageElement parseResult,
            NodeList deletedNodes, LanguageElement nodeBefore, LanguageElement nodeAfter)
        {
            ParseType = parseType;
            TextDocument = textDocument;
            ParseResult = parseResult;
            DeletedNodes = deletedNodes ?? new NodeList();
            NodeBefore = nodeBefore;
            NodeAfter = nodeAfter;
        }

        public ParseType ParseType { get; private set; }

        public TextDocument TextDocument { get; private set; }

        public LanguageElement ParseResult { get; private set; }

        public NodeList DeletedNodes { get; private set; }

        public LanguageElement NodeBefore { get; private set; }

        public LanguageElement NodeAfter { get; private set; }
    }

    public delegate void TextViewEventHandler(TextViewEventArgs ea);

    public delegate void BeforeParseEventHandler(BeforeParseEventArgs ea);

    public delegate void AfterParseEventHandler(AfterParseEventArgs ea);

    public static class EventNexus
    {
        public static event TextViewEventHandler TextViewActivated;

        public static event BeforeParseEventHandler BeforeParse;

        public static event AfterParseEventHandler AfterParse;

        /// <summary>
        /// These events fire only when code calls the Raise methods, since nothing in this stub
        /// parses documents or activates views, whereas DXCore raises them itself as that work
        /// happens.
        /// </summary>
        public static void RaiseTextViewActivated(TextViewEventArgs ea)
        {
            TextViewEventHandler handler = TextViewActivated;
            if (handler != null)
            {
                handler(ea);
            }
        }

        public static void RaiseBeforeParse(BeforeParseEventArgs ea)
        {
            BeforeParseEventHandler handler = BeforeParse;
            if (handler != null)
            {
                handler(ea);
            }
        }

        public static void RaiseAfterParse(AfterParseEventArgs ea)
        {
            AfterParseEventHandler handler = AfterParse;
            if (handler != null)
            {
                handler(ea);
            }
        }
    }

    public class SourceModelServices
    {
        internal SourceModelServices()
        {
        }

        public SourceFile ActiveSourceFile { get; internal set; }

        // Null while no solution is open.
        public SolutionElement ActiveSolution { get; internal set; }
    }

    public class SolutionElement
    {
        private readonly List<SourceFile> m_AllFiles;

        internal SolutionElement(IEnumerable<SourceFile> allFiles)
        {
            m_AllFiles = new List<SourceFile>(allFiles);
        }

        public IEnumerable<SourceFile> AllFiles
        {
            get { return m_AllFiles; }
        }
    }

    public class SolutionServices
    {
        internal SolutionServices()
        {
        }

        public EnvDTE.Solution Active { get; internal set; }
    }

    public static class CodeRush
    {
        private static readonly SourceModelServices m_Source = new SourceModelServices();
        private static readonly SolutionServices m_Solution = new SolutionServices();

        public static bool IsLoaded { get; internal set; }

        public static SourceModelServices Source
        {
            get { return m_Source; }
        }

        public static SolutionServices Solution
        {
            get { return m_Solution; }
        }

        public static EnvDTE.DTE ApplicationObject { get; internal set; }
    }
}
