// Stand-in for Visual Studio's automation objects (EnvDTE) over a solution on disk; see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;

namespace CodeStyleEnforcer.Stubs.Automation
{
    public class ProjectItemsStub : ProjectItems
    {
        private readonly object m_Parent;
        private readonly ProjectStub m_Project;
        private readonly List<ProjectItemStub> m_Items = new List<ProjectItemStub>();

        internal ProjectItemsStub(object parent, ProjectStub project)
        {
            m_Parent = parent;
            m_Project = project;
        }

        public object Parent => m_Parent;
        public Project ContainingProject => m_Project;
        public DTE DTE => m_Project.DTE;
        public int Count => m_Items.Count;
        public IEnumerator GetEnumerator() => m_Items.GetEnumerator();

        // Index is 1-based, or an item's Name.
        public ProjectItem Item(object index)
        {
            if (index is int)
            {
                int position = (int)index;
                if (position < 1 || position > m_Items.Count)
                {
                    throw new ArgumentException("No project item at index " + position + ".", nameof(index));
                }

                return m_Items[position - 1];
            }

            string name = Convert.ToString(index);
            return m_Items.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("No project item named '" + name + "'.", nameof(index));
        }

        // Links an existing file; adding a file already in the collection returns its item.
        public ProjectItem AddFromFile(string FileName)
        {
            string fullPath = Path.GetFullPath(FileName);
            if (!File.Exists(fullPath))
            {
                throw new FileNotFoundException("Cannot add a file that does not exist.", fullPath);
            }

            return Add(fullPath);
        }

        internal ProjectItemStub Add(string fullPath)
        {
            ProjectItemStub item = FindByPath(fullPath);
            if (item == null)
            {
                item = new ProjectItemStub(this, m_Project, fullPath);
                m_Items.Add(item);
            }

            return item;
        }

        internal ProjectItemStub FindByPath(string fullPath) => m_Items.FirstOrDefault(i => string.Equals(i.FullPath, fullPath, StringComparison.Ordinal));

        internal void Remove(ProjectItemStub item) => m_Items.Remove(item);

        /// <summary>
        /// These members throw NotImplementedException in this stub, whereas Visual Studio adds
        /// items from a template, a directory or a copied file, creates folders, and reports the
        /// collection's Kind.
        /// </summary>
        public ProjectItem AddFromTemplate(string FileName, string Name) => throw new NotImplementedException();
        public ProjectItem AddFromDirectory(string Directory) => throw new NotImplementedException();
        public ProjectItem AddFolder(string Name, string Kind) => throw new NotImplementedException();
        public ProjectItem AddFromFileCopy(string FilePath) => throw new NotImplementedException();
        public string Kind => throw new NotImplementedException();
    }
}
