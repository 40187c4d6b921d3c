using System;
using System.IO;
using System.Windows.Forms;
using CodeStyleEnforcer.Stubs;
using Jalmera.Galritix.CodeStyleEnforcer.Common;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Reports;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Services;
using Jalmera.Galritix.CodeStyleEnforcer.Package.Services;

namespace ReportExample
{
    /// <summary>
    /// Does the host's part and no more: opens the folder given on the command line as the solution,
    /// hands the shipped rule files to the package's rules service as its project events do, and
    /// opens the report dialog as the Generate Report command does.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length != 1 || !Directory.Exists(args[0]))
            {
                Console.Error.WriteLine("Usage: ReportExample <folder of C# code>");
                Environment.Exit(2);
            }

            Logger.Initialize();
            Host.OpenSolution(Path.GetFullPath(args[0]));

            ICodeStyleEnforcerRulesService rulesService = new CodeStyleEnforcerRulesService(null);
            foreach (string ruleFileName in new[] { RulesHelper.NameRulesFileName, RulesHelper.VisibilityRulesFileName, RulesHelper.ImplementationRulesFileName })
            {
                rulesService.AddFile("Code Style Enforcer", Path.GetFullPath(Path.Combine(RulesHelper.DefaultRulesFolderPath, ruleFileName)));
            }

            Application.Run(new ReportDialog(rulesService));
        }
    }
}
