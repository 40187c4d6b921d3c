using System.IO;

using DevExpress.CodeRush.Core;

using EnvDTE;
using EnvDTE80;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    /// <summary>
    /// Reaches the open solution, its solution folders and its active project through the host's
    /// automation objects.
    /// </summary>
    public class SolutionManager
    {
        private static readonly SolutionManager m_Instance = new SolutionManager();

        public static SolutionManager Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// The folder of the open solution file, or null when no solution is open.
        /// </summary>
        public string SolutionFolderPath
        {
            get
            {
                Solution solution = CodeRush.Solution.Active;
                if (solution == null || string.IsNullOrEmpty(solution.FullName))
                    return null;

                return Path.GetDirectoryName(solution.FullName);
            }
        }

        /// <summary>
        /// The first project selected in the host, or null when none is.
        /// </summary>
        public Project ActiveProject
        {
            get
            {
                DTE applicationObject = CodeRush.ApplicationObject;
                if (applicationObject == null)
                    return null;

                object[] projects = applicationObject.ActiveSolutionProjects as object[];
                if (projects == null || projects.Length == 0)
                    return null;

                return projects[0] as Project;
            }
        }

        public Project AddSolutionFolder(string name)
        {
            Project solutionFolder = FindSolutionFolder(name);
            if (solutionFolder != null)
                return solutionFolder;

            Solution2 solution = CodeRush.Solution.Active as Solution2;
            if (solution == null)
                return null;

            return solution.AddSolutionFolder(name);
        }

        public Project FindSolutionFolder(string name)
        {
            Solution solution = CodeRush.Solution.Active;
            if (solution == null)
                return null;

            foreach (Project project in solution.Projects)
            {
                if (project.Kind == ProjectKinds.vsProjectKindSolutionFolder && project.Name == name)
                    return project;
            }

            return null;
        }

        /// <summary>
        /// Creates the folder of that name beside the solution file, if missing, and gives its path.
        /// </summary>
        public string AddPhysicalSolutionFolder(Solution2 solution, string name)
        {
            string folderPath = Path.Combine(Path.GetDirectoryName(solution.FullName), name);
            Directory.CreateDirectory(folderPath);
            return folderPath;
        }

        public ProjectItem FindProjectItem(Project project, string fileName)
        {
            foreach (ProjectItem projectItem in project.ProjectItems)
            {
                if (projectItem.Name == fileName)
                    return projectItem;
            }

            return null;
        }

        public void CopyRuleFile(string sourceFilePath, string targetFilePath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(targetFilePath));
            File.Copy(sourceFilePath, targetFilePath, true);
        }
    }
}
