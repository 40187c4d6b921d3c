using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Services;

namespace Jalmera.Galritix.CodeStyleEnforcer.Package.Events
{
	/// <summary>
	/// Receives solution events from VS and forwards open and close to the rules service.
	/// </summary>
	public class SolutionEvents : IVsSolutionEvents
	{
		/// <summary>
		/// Held for the lifetime of the sink; every handler that forwards to the rules service
		/// resolves it through this provider on each call.
		/// </summary>
		private IServiceProvider m_ServiceProvider;

		public SolutionEvents(IServiceProvider serviceProvider)
		{
			m_ServiceProvider = serviceProvider;
		}

		/// <summary>
		/// Raised after the active solution has been closed.
		/// </summary>
		int IVsSolutionEvents.OnAfterCloseSolution(object pUnkReserved)
		{
			// The service is looked up on each event rather than cached, so a provider that cannot
			// supply it yet simply causes the notification to be dropped.
			ICodeStyleEnforcerRulesService codeStyleEnforcerRulesService = m_ServiceProvider.GetService(typeof(Common.Services.SCodeStyleEnforcerRulesService)) as Common.Services.ICodeStyleEnforcerRulesService;
			// A missing service is not an error here; the event is still acknowledged to the shell
			// with S_OK.
			if (codeStyleEnforcerRulesService != null)
			{
				codeStyleEnforcerRulesService.SolutionClosed();
			}
			// Returning S_OK for every event keeps the shell's notification chain going, even when
			// nothing was forwarded.
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Raised after the project is converted from a stub hierarchy to a real hierarchy, usually during solution open.
		/// </summary>
		int IVsSolutionEvents.OnAfterLoadProject(Microsoft.VisualStudio.Shell.Interop.IVsHierarchy pStubHierarchy, Microsoft.VisualStudio.Shell.Interop.IVsHierarchy pRealHierarchy)
		{
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Raised after the active project has been opened.
		/// </summary>
		int IVsSolutionEvents.OnAfterOpenProject(Microsoft.VisualStudio.Shell.Interop.IVsHierarchy pHierarchy, int fAdded)
		{
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Raised after the active solution has been opened.
		/// </summary>
		int IVsSolutionEvents.OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
		{
			// Same lookup as on close; open and close notifications are forwarded only when the
			// provider can hand out the rules service at that moment.
			ICodeStyleEnforcerRulesService codeStyleEnforcerRulesService = m_ServiceProvider.GetService(typeof(Common.Services.SCodeStyleEnforcerRulesService)) as Common.Services.ICodeStyleEnforcerRulesService;
			if(codeStyleEnforcerRulesService != null)
			{
				// Paired with SolutionClosed on close, so the rules service sees open and close in
				// the order the shell raises them.
				codeStyleEnforcerRulesService.SolutionOpened();
			}
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Raised before the active project is closed.
		/// </summary>
		int IVsSolutionEvents.OnBeforeCloseProject(Microsoft.VisualStudio.Shell.Interop.IVsHierarchy pHierarchy, int fRemoved)
		{
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Raised before the active solution is closed.
		/// </summary>
		int IVsSolutionEvents.OnBeforeCloseSolution(object pUnkReserved)
		{
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Raised before the project is converted from a real hierarchy to a stub hierarchy (unload).
		/// </summary>
		int IVsSolutionEvents.OnBeforeUnloadProject(Microsoft.VisualStudio.Shell.Interop.IVsHierarchy pRealHierarchy, Microsoft.VisualStudio.Shell.Interop.IVsHierarchy pStubHierarchy)
		{
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Raised when checking to see whether the project can be closed.
		/// </summary>
		int IVsSolutionEvents.OnQueryCloseProject(Microsoft.VisualStudio.Shell.Interop.IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel)
		{
			// Leaving pfCancel untouched means this sink never vetoes a project close.
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Raised when checking to see whether the solution can be closed.
		/// </summary>
		int IVsSolutionEvents.OnQueryCloseSolution(object pUnkReserved, ref int pfCancel)
		{
			// Leaving pfCancel untouched means this sink never vetoes a solution close.
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Raised when checking to see whether the project can be unloaded.
		/// </summary>
		int IVsSolutionEvents.OnQueryUnloadProject(Microsoft.VisualStudio.Shell.Interop.IVsHierarchy pRealHierarchy, ref int pfCancel)
		{
			// Leaving pfCancel untouched means this sink never vetoes a project unload.
			return VSConstants.S_OK;
		}
	}
}
