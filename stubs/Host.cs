// Stand-in for what Visual Studio and DXCore do around the checker: open a folder as a solution, parse it, activate and re-parse documents.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStyleEnforcer.Stubs.Automation;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.StructuralParser;

namespace CodeStyleEnforcer.Stubs
{
    public static class Host
    {
        private static readonly Dictionary<string, TextDocument> m_Documents = new Dictionary<string, TextDocument>(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, string> m_Sources;
        private static ParsedSolution m_Solution;
        private static ProjectStub m_Project;

        // Parses every *.cs file below the folder (bin and obj skipped) into one compilation and
        // opens <folder>/<folder name>.sln holding one project named after the folder.
        public static SolutionStub OpenSolution(string folderPath)
        {
            CloseSolution();
            string folder = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string name = Path.GetFileName(folder);
            m_Sources = Directory.EnumerateFiles(folder, "*.cs", SearchOption.AllDirectories)
                .Where(path => !IsBuildOutput(folder, path))
                .OrderBy(path => path, StringComparer.Ordinal)
                .ToDictionary(path => path, File.ReadAllText, StringComparer.OrdinalIgnoreCase);

            // Only the path of the .sln file is used, and no such file is read or has to exist.
            // Visual Studio, by contrast, loads the projects listed in the solution file, while
            // this stub always gives exactly one project.
            SolutionStub solution = new SolutionStub(Path.Combine(folder, name + ".sln"));
            m_Project = solution.AddProject(name, folder);
            DteStub dte = new DteStub(solution);
            dte.ActiveProject = m_Project;

            BuildModel();
            ParserServices.SourceTreeResolver = new SourceTreeResolver();
            CodeRush.ApplicationObject = dte;
            CodeRush.Solution.Active = solution;
            CodeRush.IsLoaded = true;
            return solution;
        }

        // Back to the state before any solution was opened (CodeRush.IsLoaded false).
        public static void CloseSolution()
        {
            m_Documents.Clear();
            m_Sources = null;
            m_Solution = null;
            m_Project = null;
            ParserServices.SourceTreeResolver = null;
            CodeRush.Source.ActiveSourceFile = null;
            CodeRush.Source.ActiveSolution = null;
            CodeRush.Solution.Active = null;
            CodeRush.ApplicationObject = null;
            CodeRush.IsLoaded = false;
        }

        public static TextDocument GetDocument(string filePath)
        {
            TextDocument document;
            m_Documents.TryGetValue(Path.GetFullPath(filePath), out document);
            return document;
        }

        public static SourceFile GetSourceFile(string filePath)
        {
            TextDocument document = GetDocument(filePath);
            return document == null ? null : document.FileNode;
        }

        // Makes the document the active one and raises TextViewActivated.
        public static TextDocument Activate(string filePath)
        {
            TextDocument document = RequireDocument(filePath);
            CodeRush.Source.ActiveSourceFile = document.FileNode;
            EventNexus.RaiseTextViewActivated(new TextViewEventArgs(new TextView(document)));
            return document;
        }

        // Re-reads the file (rebuilding the whole model when its text changed, since every file's
        // semantics may depend on it), then raises BeforeParse and a full AfterParse.
        public static void Parse(string filePath)
        {
            TextDocument document = RequireDocument(filePath);
            EventNexus.RaiseBeforeParse(new BeforeParseEventArgs(ParseType.Full, document));
            // The text is read from disk, so unsaved edits are not seen here. In Visual Studio the
            // parse works on the editor's buffer, so changes made while typing count there before
            // the file is saved.
            string text = File.ReadAllText(document.FullName);
            if (text != m_Sources[document.FullName])
            {
                bool wasActive = CodeRush.Source.ActiveSourceFile == document.FileNode;
                m_Sources[document.FullName] = text;
                BuildModel();
                if (wasActive)
                {
                    CodeRush.Source.ActiveSourceFile = document.FileNode;
                }
            }
            EventNexus.RaiseAfterParse(new AfterParseEventArgs(ParseType.Full, document, document.FileNode, new NodeList(), null, null));
        }

        private static void BuildModel()
        {
            m_Solution = ParsedSolution.Parse(m_Sources);
            foreach (string path in m_Sources.Keys)
            {
                TextDocument document;
                if (m_Documents.TryGetValue(path, out document))
                {
                    document.FileNode = m_Solution.GetFile(path);
                }
                else
                {
                    m_Documents[path] = new TextDocument(path, m_Solution.GetFile(path), m_Project);
                }
            }
            CodeRush.Source.ActiveSolution = new SolutionElement(m_Sources.Keys.Select(m_Solution.GetFile));
        }

        private static TextDocument RequireDocument(string filePath)
        {
            TextDocument document = GetDocument(filePath);
            if (document == null)
            {
                throw new ArgumentException("The file is not part of the open solution: " + filePath, "filePath");
            }
            return document;
        }

        private static bool IsBuildOutput(string folder, string filePath)
        {
            string relativeFolder = Path.GetDirectoryName(filePath).Substring(folder.Length);
            return relativeFolder
                .Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                .Any(part => part.Equals("bin", StringComparison.OrdinalIgnoreCase) || part.Equals("obj", StringComparison.OrdinalIgnoreCase));
        }
    }
}
