using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;

namespace Jalmera.Galritix.CodeStyleEnforcer.Package
{
	/// <summary>
	/// This is the class that implements the package exposed by this assembly.
	///
	/// The minimum requirement for a class to be considered a valid package for Visual Studio
	/// is to implement the IVsPackage interface and register itself with the shell.
	/// This package uses the helper classes defined inside the Managed Package Framework (MPF)
	/// to do it: it derives from the Package class that provides the implementation of the 
	/// IVsPackage interface and uses the registration attributes defined in the framework to
	/// register itself and its components with the shell. These attributes tell the pkgdef creation
	/// utility what data to put into .pkgdef file.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true)]
	// This attribute is used to register the informations needed to show the this package in the Help/About dialog of Visual Studio.
	[InstalledProductRegistration("#110", "#112", "1.0", IconResourceID = 400)]
	[ProvideMenuResource("Menus.ctmenu", 1)]
	[System.Runtime.InteropServices.Guid(GuidList.guidCodeStyleEnforcerPkgString)]
	public abstract class CodeStyleEnforcerPackageBase : Microsoft.VisualStudio.Shell.Package
	{
		/// <summary>
		/// Default constructor of the CodeStyleEnforcerPackageBase class.
		/// </summary>
		public CodeStyleEnforcerPackageBase()
		{
			#region DEBUGGING
			Trace.WriteLine(String.Format(CultureInfo.CurrentCulture, "Entering constructor for: {0}", this.ToString()));
			#endregion
		}

		#region Package Members

		/// <summary>
		/// Initialization of the package; this method is called right after the package is sited, so this is the place
		/// where you can put all the initialization code that rely on services provided by VisualStudio.
		/// </summary>
		protected override void Initialize()
		{
			#region DEBUGGING
			Trace.WriteLine(String.Format(CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", ToString()));
			#endregion

			// Must run first so the package is fully sited before any service is requested from
			// it.
			base.Initialize();
			// The command service is cast to OleMenuCommandService; if the cast or lookup fails,
			// no commands are registered and the menu items stay inert.
			OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
			if (null != mcs)
			{
				// Create the command for the toggle with active solution command.
				CommandID cmdIDToggleWithActiveSolution = new CommandID(GuidList.guidCodeStyleEnforcerCmdSet, (int)PkgCmdIDList.SolutionActive);
				// The command ids must match the ids declared for this command set in the menu
				// resource, or the shell will not route the menu item to these handlers.
				OleMenuCommand toggleWithActiveSolutionCmd = new OleMenuCommand(new EventHandler(this.SolutionActiveExecuteHandler), new EventHandler(this.SolutionActiveChangeHandler), new EventHandler(this.SolutionActiveQueryStatusHandler), cmdIDToggleWithActiveSolution);
				mcs.AddCommand(toggleWithActiveSolutionCmd);

				//Generate report command handlers
				CommandID generateReportCommandID = new CommandID(GuidList.guidCodeStyleEnforcerCmdSet, (int)PkgCmdIDList.GenerateReport);
				// Each command wires execute, change and query-status handlers, all virtual so the
				// derived package decides the behaviour.
				OleMenuCommand generateReportCmd = new OleMenuCommand(new EventHandler(this.GenerateReportExecuteHandler), new EventHandler(this.GenerateReportChangeHandler), new EventHandler(this.GenerateReportQueryStatusHandler), generateReportCommandID);
				mcs.AddCommand(generateReportCmd);


				// Create the command for the menu item.
				CommandID propertiesMenuCommandID = new CommandID(GuidList.guidCodeStyleEnforcerCmdSet, (int)PkgCmdIDList.Properties);
				OleMenuCommand propertiesCmd = new OleMenuCommand(new EventHandler(this.PropertiesExecuteHandler), new EventHandler(this.PropertiesChangeHandler), new EventHandler(this.PropertiesQueryStatusHandler), propertiesMenuCommandID);
				mcs.AddCommand(propertiesCmd);

				// Create the command for the toggle with active project command.
				CommandID cmdIDToggleWithActiveProject = new CommandID(GuidList.guidCodeStyleEnforcerCmdSet, (int)PkgCmdIDList.ProjectActive);
				// Registration order does not affect routing because each command is keyed by its CommandID.
				OleMenuCommand toggleWithActiveProjectCmd = new OleMenuCommand(new EventHandler(this.ProjectActiveExecuteHandler), new EventHandler(this.ProjectActiveChangeHandler), new EventHandler(this.ProjectActiveQueryStatusHandler), cmdIDToggleWithActiveProject);
				mcs.AddCommand(toggleWithActiveProjectCmd);
			}
		}

		#endregion

		#region Command Handlers

		/// <summary>
		/// Command Handler for Menu item and toolbar button command execute event. Called when the 
		/// menu item has been clicked.
		/// </summary>
		/// <remarks>
		/// Subclasses should override this method.
		/// </remarks>
		protected virtual void SolutionActiveExecuteHandler(object sender, EventArgs e)
		{
			// Default behaviour only shows a message box; the derived package replaces this with
			// the real toggle.
			ShowMessage("SolutionActive clicked!");
		}

		/// <summary>
		/// Command Handler for Menu item and toolbar button command change event. Called when the 
		/// menu item has changed either its checked or enabled state, or visibility.
		/// </summary>
		/// <remarks>
		/// Subclasses should override this method.
		/// </remarks>
		protected virtual void SolutionActiveChangeHandler(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Command Handler for Menu item and toolbar button, QueryStatus event. This event is fired 
		/// when the container requests the status of the item (does it need to be displayed and in what state).
		/// </summary>
		/// <remarks>
		/// Subclasses should override this method.
		/// </remarks>
		protected virtual void SolutionActiveQueryStatusHandler(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Command Handler for Menu item and toolbar button command execute event. Called when the 
		/// menu item has been clicked.
		/// </summary>
		/// <remarks>
		/// Subclasses should override this method.
		/// </remarks>
		protected virtual void GenerateReportExecuteHandler(object sender, EventArgs e)
		{
			// Default behaviour only shows a message box until overridden.
			ShowMessage("GenerateReport clicked!");
		}

		/// <summary>
		/// Command Handler for Menu item and toolbar button command change event. Called when the 
		/// menu item has changed either its checked or enabled state, or visibility.
		/// </summary>
		/// <remarks>
		/// Subclasses should override this method.
		/// </remarks>
		protected virtual void GenerateReportChangeHandler(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Command Handler for Menu item and toolbar button, QueryStatus event. This event is fired 
		/// when the container requests the status of the item (does it need to be displayed and in what state).
		/// </summary>
		/// <remarks>
		/// Subclasses should override this method.
		/// </remarks>
		protected virtual void GenerateReportQueryStatusHandler(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Command Handler for Menu item and toolbar button command execute event. Called when the 
		/// menu item has been clicked.
		/// </summary>
		/// <remarks>
		/// Subclasses should override this method.
		/// </remarks>
		protected virtual void PropertiesExecuteHandler(object sender, EventArgs e)
		{
			// Default behaviour only shows a message box until overridden.
			ShowMessage("Properties clicked!");
		}

		/// <summary>
		/// Command Handler for Menu item and toolbar button command change event. Called when the 
		/// menu item has changed either its checked or enabled state, or visibility.
		/// </summary>
		/// <remarks>
		/// Subclasses should override this method.
		/// </remarks>
		protected virtual void PropertiesChangeHandler(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Command Handler for Menu item and toolbar button, QueryStatus event. This event is fired 
		/// when the container requests the status of the item (does it need to be displayed and in what state).
		/// </summary>
		/// <remarks>
		/// Subclasses should override this method.
		/// </remarks>
		protected virtual void PropertiesQueryStatusHandler(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Command Handler for Menu item and toolbar button command execute event. Called when the 
		/// menu item has been clicked.
		/// </summary>
		/// <remarks>
		/// Subclasses should override this method.
		/// </remarks>
		protected virtual void ProjectActiveExecuteHandler(object sender, EventArgs e)
		{
			// Default behaviour only shows a message box until overridden.
			ShowMessage("ProjectActive clicked!");
		}

		/// <summary>
		/// Command Handler for Menu item and toolbar button command change event. Called when the 
		/// menu item has changed either its checked or enabled state, or visibility.
		/// </summary>
		/// <remarks>
		/// Subclasses should override this method.
		/// </remarks>
		protected virtual void ProjectActiveChangeHandler(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Command Handler for Menu item and toolbar button, QueryStatus event. This event is fired 
		/// when the container requests the status of the item (does it need to be displayed and in what state).
		/// </summary>
		/// <remarks>
		/// Subclasses should override this method.
		/// </remarks>
		protected virtual void ProjectActiveQueryStatusHandler(object sender, EventArgs e)
		{
		}

		#endregion

		/// <summary>
		/// Shows a modal information box with a single OK button; the message is used as a format
		/// string with this package's name as argument {0}.
		/// </summary>
		protected void ShowMessage(string message)
		{
			// A direct cast is used, so a missing UI shell service fails here rather than being
			// skipped.
			IVsUIShell uiShell = (IVsUIShell)GetService(typeof(SVsUIShell));
			Guid clsid = Guid.Empty;
			int result;
			// ThrowOnFailure turns a failing HRESULT from the shell into an exception for the
			// caller.
			Microsoft.VisualStudio.ErrorHandler.ThrowOnFailure(uiShell.ShowMessageBox(
				0,
				ref clsid,
				"CodeStyleEnforcer",
				String.Format(CultureInfo.CurrentCulture, message, this.ToString()),
				string.Empty,
				0,
				OLEMSGBUTTON.OLEMSGBUTTON_OK,
				OLEMSGDEFBUTTON.OLEMSGDEFBUTTON_FIRST,
				OLEMSGICON.OLEMSGICON_INFO,
				0,        // false
				out result));
		}
	}
}
