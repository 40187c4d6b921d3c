// Stand-in for Visual Studio's automation objects (EnvDTE) over a solution on disk; see README.
using System;
using EnvDTE;

namespace CodeStyleEnforcer.Stubs.Automation
{
    public class ProjectStub : Project
    {
        private readonly SolutionStub m_Solution;
        private readonly ProjectItemsStub m_Items;

        internal ProjectStub(SolutionStub solution, string name, string kind, string fullName, string uniqueName)
        {
            m_Solution = solution;
            Name = name;
            Kind = kind;
            FullName = fullName;
            UniqueName = uniqueName;
            m_Items = new ProjectItemsStub(this, this);
        }

        internal ProjectItemsStub Items => m_Items;

        public string Name { get; set; }
        public string Kind { get; }
        public string FullName { get; }
        public string FileName => FullName;
        public string UniqueName { get; }
        public ProjectItems ProjectItems => m_Items;
        public Projects Collection => m_Solution.Projects;
        public DTE DTE => m_Solution.DTE;
        /// <summary>
        /// This is always null in this stub, even for a project added inside a solution folder,
        /// where Visual Studio returns the folder's project item.
        /// </summary>
        public ProjectItem ParentProjectItem => null;

        /// <summary>
        /// These members throw NotImplementedException in this stub, whereas Visual Studio saves,
        /// deletes or gives values such as Properties and CodeModel.
        /// </summary>
        public void SaveAs(string NewFileName) => throw new NotImplementedException();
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
        public Globals Globals => throw new NotImplementedException();
        public CodeModel CodeModel => throw new NotImplementedException();
    }
}
