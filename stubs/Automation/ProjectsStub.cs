// Stand-in for Visual Studio's automation objects (EnvDTE) over a solution on disk; see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;

namespace CodeStyleEnforcer.Stubs.Automation
{
    public class ProjectsStub : Projects
    {
        private readonly SolutionStub m_Solution;
        private readonly List<ProjectStub> m_Projects = new List<ProjectStub>();

        internal ProjectsStub(SolutionStub solution)
        {
            m_Solution = solution;
        }

        public int Count => m_Projects.Count;
        public DTE DTE => m_Solution.DTE;
        public DTE Parent => m_Solution.DTE;
        public IEnumerator GetEnumerator() => m_Projects.GetEnumerator();

        // Index is 1-based, or a project's Name or UniqueName.
        public Project Item(object index)
        {
            if (index is int)
            {
                int position = (int)index;
                if (position < 1 || position > m_Projects.Count)
                {
                    throw new ArgumentException("No project at index " + position + ".", nameof(index));
                }

                return m_Projects[position - 1];
            }

            string name = Convert.ToString(index);
            return Find(name) ?? m_Projects.FirstOrDefault(p => string.Equals(p.UniqueName, name, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("No project named '" + name + "'.", nameof(index));
        }

        internal ProjectStub Find(string name) => m_Projects.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));

        internal void Add(ProjectStub project) => m_Projects.Add(project);

        /// <summary>
        /// Properties and Kind throw NotImplementedException in this stub, whereas Visual Studio
        /// returns values for them.
        /// </summary>
        public Properties Properties => throw new NotImplementedException();
        public string Kind => throw new NotImplementedException();
    }
}
