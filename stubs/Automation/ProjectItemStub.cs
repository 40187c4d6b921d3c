// Stand-in for Visual Studio's automation objects (EnvDTE) over a solution on disk; see README.
using System;
using System.IO;
using EnvDTE;

namespace CodeStyleEnforcer.Stubs.Automation
{
    public class ProjectItemStub : ProjectItem
    {
        private readonly ProjectItemsStub m_Collection;
        private readonly ProjectStub m_Project;
        private ProjectItemsStub m_Children;

        internal ProjectItemStub(ProjectItemsStub collection, ProjectStub project, string fullPath)
        {
            m_Collection = collection;
            m_Project = project;
            FullPath = fullPath;
        }

        internal string FullPath { get; }

        public string Name
        {
            get => Path.GetFileName(FullPath);
            // Setting Name throws in this stub, whereas Visual Studio renames the item's file.
            set => throw new NotImplementedException();
        }

        public short FileCount => 1;

        // FileNames is 1-based: index 1 is the item's (only) file.
        public string get_FileNames(short index)
        {
            if (index != 1)
            {
                throw new IndexOutOfRangeException("A project item of one file has only FileNames[1].");
            }

            return FullPath;
        }

        // Nothing is opened in an editor here.
        public bool get_IsOpen(string ViewKind) => false;

        public void Remove() => m_Collection.Remove(this);

        public string Kind => Constants.vsProjectItemKindPhysicalFile;
        public ProjectItems Collection => m_Collection;
        public Project ContainingProject => m_Project;
        public DTE DTE => m_Project.DTE;

        // A file has no sub-items: an empty collection, as Visual Studio gives.
        public ProjectItems ProjectItems => m_Children ?? (m_Children = new ProjectItemsStub(this, m_Project));

        /// <summary>
        /// These members throw NotImplementedException in this stub, whereas in Visual Studio Open
        /// opens the file in an editor and FileCodeModel gives the file's code model, for example.
        /// </summary>
        public bool SaveAs(string NewFileName) => throw new NotImplementedException();
        public Window Open(string ViewKind) => throw new NotImplementedException();
        public void ExpandView() => throw new NotImplementedException();
        public object get_Extender(string ExtenderName) => throw new NotImplementedException();
        public void Save(string FileName) => throw new NotImplementedException();
        public void Delete() => throw new NotImplementedException();
        public bool IsDirty { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Properties Properties => throw new NotImplementedException();
        public object Object => throw new NotImplementedException();
        public object ExtenderNames => throw new NotImplementedException();
        public string ExtenderCATID => throw new NotImplementedException();
        public bool Saved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ConfigurationManager ConfigurationManager => throw new NotImplementedException();
        public FileCodeModel FileCodeModel => throw new NotImplementedException();
        public Document Document => throw new NotImplementedException();
        public Project SubProject => throw new NotImplementedException();
    }
}
