/*
 * Configures log4net from log4net.config in the install folder.
 */
using System;
using System.IO;

using log4net.Config;

using Jalmera.Galritix.CodeStyleEnforcer.Common.Settings;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
	public class Logger
	{
		public static void Initialize()
		{
			string installPath = RulesHelper.InstallPath;

			string configPath = Path.Combine(installPath, "log4net.config");
			// The environment variable is set before Configure so the configuration file can use
			// it when it is read.
			Environment.SetEnvironmentVariable("CSEDocumentsPath", GlobalSettings.Instance.CSEDocumentsFolderPath);
			XmlConfigurator.Configure(new FileInfo(configPath));
		}
	}
}
