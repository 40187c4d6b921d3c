using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Jalmera.Galritix.CodeStyleEnforcer.Common;
using Jalmera.Galritix.CodeStyleEnforcer.Package.Events;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Services;
using Jalmera.Galritix.CodeStyleEnforcer.Package.Services;

namespace Jalmera.Galritix.CodeStyleEnforcer.Package
{
	/// <summary>
	/// This is the class that implements the package exposed by this assembly.
	/// </summary>
	[ProvideAutoLoad(UIContextGuids80.SolutionExists)]
	[ProvideService(typeof(SCodeStyleEnforcerRulesService))]
	[System.Runtime.InteropServices.Guid(GuidList.guidCodeStyleEnforcerPkgString)]
	public sealed class CodeStyleEnforcerPackage : CodeStyleEnforcerPackageBase
	{
		#region Member Variables
		
		/// <summary>
		/// Cookies returned by the advise calls; they are needed later to unadvise the same sinks
		/// in Dispose.
		/// </summary>
		private uint                m_AdviseSolutionEventsCookie;
		private uint                m_AdviseTrackProjectDocumentsEventsCookie;
		/// <summary>
		/// Created in Initialize, so it is null before initialization and the service callback
		/// returns null until then.
		/// </summary>
		private CodeStyleEnforcerRulesService m_CodeStyleEnforcerRulesService;

		#endregion
		
		/// <summary>
		/// Default constructor of the CodeStyleEnforcerPackage class.
		/// </summary>
		public CodeStyleEnforcerPackage()
		{
			#region DEBUGGING
			Trace.WriteLine(String.Format(CultureInfo.CurrentCulture, "Entering constructor for: {0}", this.ToString()));
			#endregion

			((IServiceContainer)this).AddService(
					typeof(Common.Services.SCodeStyleEnforcerRulesService),
					OnServiceRequested,
					true);
		}

		#region Package Members

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by VisualStudio.
        /// </summary>
		protected override void Initialize()
		{
			#region DEBUGGING
			Trace.WriteLine(String.Format(CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", this.ToString()));
			#endregion

			// Base initialization registers the menu commands before event sinks and the rules
			// service are set up.
			base.Initialize();
			// Logging is set up before any sink is advised so events arriving afterwards can be
			// logged.
			Logger.Initialize();

			IVsSolution vsSolution = GetService(typeof(IVsSolution)) as IVsSolution;
			if (vsSolution != null)
			{
				// To listen for the solution event, advise the tracker.
				SolutionEvents solutionEvents = new SolutionEvents(this);
				// The sink receives this package as its service provider, so solution events reach
				// the rules service through OnServiceRequested.
				vsSolution.AdviseSolutionEvents(solutionEvents, out m_AdviseSolutionEventsCookie);
			}

			IVsTrackProjectDocuments2 vsTrackProjectDocuments2 = GetService(typeof(SVsTrackProjectDocuments)) as IVsTrackProjectDocuments2;
			if (vsTrackProjectDocuments2 != null)
			{
				ProjectEvents projectEvents = new ProjectEvents(this);
				vsTrackProjectDocuments2.AdviseTrackProjectDocumentsEvents(projectEvents, out m_AdviseTrackProjectDocumentsEventsCookie);
			}

			IVsUIShell vsUIShell = GetService(typeof(SVsUIShell)) as IVsUIShell;
            // The rules service is built last, after both sinks are advised; events raised before
            // this line find a null service and are dropped by the sinks.
            m_CodeStyleEnforcerRulesService = new CodeStyleEnforcerRulesService(vsUIShell);
		}

		/// <summary>
		/// Clean up code to unadvise and release services.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Papa says, relax, at this point we are just assuming that dispose will always be called on the main UI thread 
			// because its a package. Save the debate for a rainy day.
			if (disposing)
			{
				// Services are fetched again rather than cached; if one is gone at dispose time,
				// the matching sink is left advised.
				IVsSolution vsSolution = GetService(typeof(IVsSolution)) as IVsSolution;
				if (vsSolution != null)
				{
					// Unadvise solution events
					vsSolution.UnadviseSolutionEvents(m_AdviseSolutionEventsCookie);
				}

				IVsTrackProjectDocuments2 vsTrackProjectDocuments2 = GetService(typeof(SVsTrackProjectDocuments)) as IVsTrackProjectDocuments2;
				if (vsTrackProjectDocuments2 != null)
				{
					vsTrackProjectDocuments2.UnadviseTrackProjectDocumentsEvents(m_AdviseTrackProjectDocumentsEventsCookie);
				}
			}
			// Base disposal runs last so services are still reachable while unadvising.
			base.Dispose(disposing);
		}

		#endregion

		#region Command Handlers

        /// <summary>
		/// Command Handler for Menu item and toolbar button command execute event. Called when the 
        /// menu item has been clicked.
		/// </summary>
        protected override void SolutionActiveExecuteHandler(object sender, EventArgs e)
        {
			CodeStyleEnforcerCommands.ToggleActiveSolution();
        }

		protected override void ProjectActiveExecuteHandler(object sender, EventArgs e)
		{
			CodeStyleEnforcerCommands.ToggleActiveProject();
		}

		/// <summary>
		/// Command Handler for Menu item and toolbar button, QueryStatus event. This event is fired 
		/// when the container requests the status of the item (does it need to be displayed and in what state).
		/// </summary>
		protected override void SolutionActiveQueryStatusHandler(object sender, EventArgs e)
		{
			MenuCommand menuCommand = sender as MenuCommand;
			if (sender == null)
			{
				return;
			}

			// The check mark mirrors the rules service's solution state each time the shell
			// queries command status.
			menuCommand.Checked = CodeStyleEnforcerCommands.IsSolutionActive;
		}

		protected override void ProjectActiveQueryStatusHandler(object sender, EventArgs e)
		{
			MenuCommand menuCommand = sender as MenuCommand;
			if (sender == null)
			{
				return;
			}

			// The check mark mirrors the rules service's project state each time the shell queries
			// command status.
			menuCommand.Checked = CodeStyleEnforcerCommands.IsProjectActive;
		}

		protected override void GenerateReportExecuteHandler(object sender, EventArgs e)
		{
            CodeStyleEnforcerCommands.GenerateReport();
		}

		/// <summary>
		/// Command Handler for Menu item and toolbar button command execute event. Called when the 
		/// menu item has been clicked.
		/// </summary>
		protected override void PropertiesExecuteHandler(object sender, EventArgs e)
		{
			CodeStyleEnforcerCommands.ShowProperties();
		}

		#endregion

		/// <summary>
		/// Exposes the rules service through its command interface only, so handlers use just the
		/// command operations.
		/// </summary>
		private ICodeStyleEnforcerCommands CodeStyleEnforcerCommands
		{
			get { return m_CodeStyleEnforcerRulesService; }
		}

		private object OnServiceRequested(IServiceContainer container, Type serviceType)
		{
			// Only requests made through this package's own container are answered.
			if (container != this)
			{
				Trace.WriteLine("ServicesPackage.CreateService called from an unexpected service container.");
				return null;
			}

			if (typeof(Common.Services.SCodeStyleEnforcerRulesService) == serviceType)
			{
				// Returns the single instance created in Initialize instead of creating a new one
				// per request.
				return m_CodeStyleEnforcerRulesService;
			}
			Trace.WriteLine("ServicesPackage.CreateService called for an unknown service type.");
			return null;
		}
	}
}
