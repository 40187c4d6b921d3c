/*
 * Listens to the host's project document events and passes each added or removed file to the rules
 * service as a project name and file path. ForEachFile splits each event's batched arrays per
 * project and reads each project's name from its hierarchy root. The rules service is fetched from
 * the provider on every event, so events that arrive when the service cannot be obtained are
 * dropped. All the other events, including renames, directory changes and queries, return S_OK and
 * do nothing else.
 */
using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Services;

namespace Jalmera.Galritix.CodeStyleEnforcer.Package.Events
{
	/// <summary>
	/// Receives project document events from VS and forwards added and removed files, with the name
	/// of their project, to the rules service, so rule files put into the solution folder are loaded.
	/// </summary>
	public class ProjectEvents : IVsTrackProjectDocumentsEvents2
	{
		private IServiceProvider m_ServiceProvider;

		public ProjectEvents(IServiceProvider serviceProvider)
		{
			m_ServiceProvider = serviceProvider;
		}

		private ICodeStyleEnforcerRulesService RulesService
		{
			// The as cast gives null when the registered object does not implement the interface,
			// and the handlers treat that like a missing service.
			get { return m_ServiceProvider.GetService(typeof(SCodeStyleEnforcerRulesService)) as ICodeStyleEnforcerRulesService; }
		}

		/// <summary>
		/// The files of project i are rgpszMkDocuments[rgFirstIndices[i]] up to the first file of the
		/// next project.
		/// </summary>
		private static void ForEachFile(int cProjects, int cFiles, IVsProject[] rgpProjects, int[] rgFirstIndices, string[] rgpszMkDocuments, Action<string, string> action)
		{
			for (int projectIndex = 0; projectIndex < cProjects; projectIndex++)
			{
				// The name may be null; it goes to the action as it is.
				string projectName = GetProjectName(rgpProjects[projectIndex]);
				// Example: with cProjects 2, cFiles 5 and rgFirstIndices {0, 3}, project 0 gets
				// files 0 to 2, and project 1, being last, gets files 3 and 4, up to cFiles.
				int lastIndex = projectIndex + 1 < cProjects ? rgFirstIndices[projectIndex + 1] : cFiles;
				for (int fileIndex = rgFirstIndices[projectIndex]; fileIndex < lastIndex; fileIndex++)
				{
					action(projectName, rgpszMkDocuments[fileIndex]);
				}
			}
		}

		private static string GetProjectName(IVsProject project)
		{
			object name;
			IVsHierarchy hierarchy = project as IVsHierarchy;
			// The name is read from the project's root item; a project that is not a hierarchy, or
			// a failed read, gives null.
			if (hierarchy == null || hierarchy.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_Name, out name) != VSConstants.S_OK)
			{
				return null;
			}

			// A value that is not a string also gives null.
			return name as string;
		}

		int IVsTrackProjectDocumentsEvents2.OnAfterAddFilesEx(int cProjects, int cFiles, IVsProject[] rgpProjects, int[] rgFirstIndices, string[] rgpszMkDocuments, VSADDFILEFLAGS[] rgFlags)
		{
			ICodeStyleEnforcerRulesService rulesService = RulesService;
			if (rulesService != null)
			{
				// AddFile is passed as the action and receives the project name, then the file
				// path.
				ForEachFile(cProjects, cFiles, rgpProjects, rgFirstIndices, rgpszMkDocuments, rulesService.AddFile);
			}
			// S_OK is returned whether or not the service was found.
			return VSConstants.S_OK;
		}

		int IVsTrackProjectDocumentsEvents2.OnAfterRemoveFiles(int cProjects, int cFiles, IVsProject[] rgpProjects, int[] rgFirstIndices, string[] rgpszMkDocuments, VSREMOVEFILEFLAGS[] rgFlags)
		{
			ICodeStyleEnforcerRulesService rulesService = RulesService;
			if (rulesService != null)
			{
				// RemoveFile receives the same pairs for each removed file.
				ForEachFile(cProjects, cFiles, rgpProjects, rgFirstIndices, rgpszMkDocuments, rulesService.RemoveFile);
			}
			return VSConstants.S_OK;
		}

		int IVsTrackProjectDocumentsEvents2.OnAfterAddDirectoriesEx(int cProjects, int cDirectories, IVsProject[] rgpProjects, int[] rgFirstIndices, string[] rgpszMkDocuments, VSADDDIRECTORYFLAGS[] rgFlags)
		{
			return VSConstants.S_OK;
		}

		int IVsTrackProjectDocumentsEvents2.OnAfterRemoveDirectories(int cProjects, int cDirectories, IVsProject[] rgpProjects, int[] rgFirstIndices, string[] rgpszMkDocuments, VSREMOVEDIRECTORYFLAGS[] rgFlags)
		{
			return VSConstants.S_OK;
		}

		int IVsTrackProjectDocumentsEvents2.OnAfterRenameFiles(int cProjects, int cFiles, IVsProject[] rgpProjects, int[] rgFirstIndices, string[] rgszMkOldNames, string[] rgszMkNewNames, VSRENAMEFILEFLAGS[] rgFlags)
		{
			return VSConstants.S_OK;
		}

		int IVsTrackProjectDocumentsEvents2.OnAfterRenameDirectories(int cProjects, int cDirs, IVsProject[] rgpProjects, int[] rgFirstIndices, string[] rgszMkOldNames, string[] rgszMkNewNames, VSRENAMEDIRECTORYFLAGS[] rgFlags)
		{
			return VSConstants.S_OK;
		}

		int IVsTrackProjectDocumentsEvents2.OnAfterSccStatusChanged(int cProjects, int cFiles, IVsProject[] rgpProjects, int[] rgFirstIndices, string[] rgpszMkDocuments, uint[] rgdwSccStatus)
		{
			return VSConstants.S_OK;
		}

		int IVsTrackProjectDocumentsEvents2.OnQueryAddDirectories(IVsProject pProject, int cDirectories, string[] rgpszMkDocuments, VSQUERYADDDIRECTORYFLAGS[] rgFlags, VSQUERYADDDIRECTORYRESULTS[] pSummaryResult, VSQUERYADDDIRECTORYRESULTS[] rgResults)
		{
			return VSConstants.S_OK;
		}

		int IVsTrackProjectDocumentsEvents2.OnQueryAddFiles(IVsProject pProject, int cFiles, string[] rgpszMkDocuments, VSQUERYADDFILEFLAGS[] rgFlags, VSQUERYADDFILERESULTS[] pSummaryResult, VSQUERYADDFILERESULTS[] rgResults)
		{
			return VSConstants.S_OK;
		}

		int IVsTrackProjectDocumentsEvents2.OnQueryRemoveDirectories(IVsProject pProject, int cDirectories, string[] rgpszMkDocuments, VSQUERYREMOVEDIRECTORYFLAGS[] rgFlags, VSQUERYREMOVEDIRECTORYRESULTS[] pSummaryResult, VSQUERYREMOVEDIRECTORYRESULTS[] rgResults)
		{
			return VSConstants.S_OK;
		}

		int IVsTrackProjectDocumentsEvents2.OnQueryRemoveFiles(IVsProject pProject, int cFiles, string[] rgpszMkDocuments, VSQUERYREMOVEFILEFLAGS[] rgFlags, VSQUERYREMOVEFILERESULTS[] pSummaryResult, VSQUERYREMOVEFILERESULTS[] rgResults)
		{
			return VSConstants.S_OK;
		}

		int IVsTrackProjectDocumentsEvents2.OnQueryRenameDirectories(IVsProject pProject, int cDirs, string[] rgszMkOldNames, string[] rgszMkNewNames, VSQUERYRENAMEDIRECTORYFLAGS[] rgFlags, VSQUERYRENAMEDIRECTORYRESULTS[] pSummaryResult, VSQUERYRENAMEDIRECTORYRESULTS[] rgResults)
		{
			return VSConstants.S_OK;
		}

		int IVsTrackProjectDocumentsEvents2.OnQueryRenameFiles(IVsProject pProject, int cFiles, string[] rgszMkOldNames, string[] rgszMkNewNames, VSQUERYRENAMEFILEFLAGS[] rgFlags, VSQUERYRENAMEFILERESULTS[] pSummaryResult, VSQUERYRENAMEFILERESULTS[] rgResults)
		{
			return VSConstants.S_OK;
		}
	}
}
