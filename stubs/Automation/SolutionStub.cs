// Stand-in for Visual Studio's automation objects (EnvDTE) over a solution on disk; see README.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using EnvDTE;
using EnvDTE80;

namespace CodeStyleEnforcer.Stubs.Automation
{
    public class SolutionStub : Solution2, Solution
    {
        // Project kind GUID of a C# project (VSLangProj's PrjKind.prjKindCSharpProject).
        public const string CSharpProjectKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";

        private readonly string m_FullName;
        private readonly ProjectsStub m_Projects;

        public SolutionStub(string solutionFilePath)
        {
            if (string.IsNullOrEmpty(solutionFilePath))
            {
                throw new ArgumentException("A solution file path is required.", nameof(solutionFilePath));
            }

            m_FullName = Path.GetFullPath(solutionFilePath);
            m_Projects = new ProjectsStub(this);
        }

        internal DTE Dte { get; set; }

        public string FolderPath => Path.GetDirectoryName(m_FullName);

        // Adds a C# project whose items are the *.cs files below the folder (any bin or obj folder skipped).
        public ProjectStub AddProject(string name, string folderPath)
        {
            string projectFolder = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fullName = Path.Combine(projectFolder, name + ".csproj");
            ProjectStub project = new ProjectStub(this, name, CSharpProjectKind, fullName, GetRelativePath(fullName));
            foreach (string filePath in Directory.EnumerateFiles(projectFolder, "*.cs", SearchOption.AllDirectories).OrderBy(p => p, StringComparer.Ordinal))
            {
                string[] folders = Path.GetDirectoryName(filePath).Substring(projectFolder.Length).Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                if (folders.Any(f => f.Equals("bin", StringComparison.OrdinalIgnoreCase) || f.Equals("obj", StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }

                project.Items.Add(filePath);
            }

            m_Projects.Add(project);
            return project;
        }

        public Project AddSolutionFolder(string Name)
        {
            if (m_Projects.Find(Name) != null)
            {
                throw new ArgumentException("A project with the name '" + Name + "' is already in the solution.", nameof(Name));
            }

            // Solution folders are virtual: no file, so FullName is empty as in Visual Studio.
            ProjectStub folder = new ProjectStub(this, Name, ProjectKinds.vsProjectKindSolutionFolder, string.Empty, Name);
            m_Projects.Add(folder);
            return folder;
        }

        public ProjectItem FindProjectItem(string FileName)
        {
            string fullPath = Path.GetFullPath(Path.Combine(FolderPath, FileName));
            return m_Projects.Cast<ProjectStub>()
                .Select(p => p.Items.FindByPath(fullPath))
                .FirstOrDefault(i => i != null);
        }

        public string FullName => m_FullName;
        public string FileName => m_FullName;
        /// <summary>
        /// This is fixed at true in this stub, while Visual Studio reports false when no solution
        /// is open.
        /// </summary>
        public bool IsOpen => true;
        public Projects Projects => m_Projects;
        public int Count => m_Projects.Count;
        public Project Item(object index) => m_Projects.Item(index);
        public IEnumerator GetEnumerator() => m_Projects.GetEnumerator();
        /// <summary>
        /// DTE and Parent give null in this stub until a DteStub is built over the solution and
        /// sets Dte, whereas in Visual Studio they always give the IDE's DTE; a project or item
        /// reached before then also reports a null DTE.
        /// </summary>
        public DTE DTE => Dte;
        public DTE Parent => Dte;
        /// <summary>
        /// Saving, opening, closing, creating and adding or removing projects through these members
        /// throws NotImplementedException in this stub, whereas Visual Studio carries them out.
        /// </summary>
        public void SaveAs(string FileName) => throw new NotImplementedException();
        public Project AddFromTemplate(string FileName, string Destination, string ProjectName, bool Exclusive) => throw new NotImplementedException();
        public Project AddFromFile(string FileName, bool Exclusive) => throw new NotImplementedException();
        public void Open(string FileName) => throw new NotImplementedException();
        public void Close(bool SaveFirst) => throw new NotImplementedException();
        public void Remove(Project proj) => throw new NotImplementedException();
        public string get_TemplatePath(string projectType) => throw new NotImplementedException();
        public object get_Extender(string extenderName) => throw new NotImplementedException();
        public void Create(string Destination, string Name) => throw new NotImplementedException();
        public string ProjectItemsTemplatePath(string ProjectKind) => throw new NotImplementedException();
        public string GetProjectTemplate(string TemplateName, string Language) => throw new NotImplementedException();
        public string GetProjectItemTemplate(string TemplateName, string Language) => throw new NotImplementedException();
        public Properties Properties => throw new NotImplementedException();
        public bool IsDirty { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool Saved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Globals Globals => throw new NotImplementedException();
#pragma warning disable CS0618 // obsolete in EnvDTE, still an interface member
        public AddIns AddIns => throw new NotImplementedException();
#pragma warning restore CS0618
        public object ExtenderNames => throw new NotImplementedException();
        public string ExtenderCATID => throw new NotImplementedException();
        public SolutionBuild SolutionBuild => throw new NotImplementedException();

        private string GetRelativePath(string path)
        {
            string folder = FolderPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return path.StartsWith(folder, StringComparison.OrdinalIgnoreCase) ? path.Substring(folder.Length) : path;
        }
    }
}
