/*
 * Checks package-level services per solution: the rules service that reads rule files from the
 * solution folder, the local and global settings with their save and load, and RulesHelper's copy
 * of a default rule file into a global folder. Each test runs in its own TestSolution and works
 * only on the files and settings of that solution.
 */
using System.IO;
using System.Linq;
using CodeStyleEnforcer.Stubs;
using EnvDTE;
using Jalmera.Galritix.CodeStyleEnforcer.Common;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Services;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Settings;
using Xunit;

namespace CodeStyleEnforcer.Tests
{
    public class PackageTests
    {
        [Fact]
        public void RulesService_LoadsTheRuleFilesOfItsSolutionFolder_AndDropsThemOnClose()
        {
            using (TestSolution solution = new TestSolution())
            {
                ICodeStyleEnforcerRulesService rulesService = solution.RulesService();

                // The arrays are compared in order: fields get NameRule then VisibilityRule, and
                // methods add ImplementationRule after those two.
                Assert.Equal(new[] { typeof(NameRule), typeof(VisibilityRule) }, rulesService.GetRulesForCodeType(CodeTypes.Field).Select(rule => rule.GetType()).ToArray());
                Assert.Equal(new[] { typeof(NameRule), typeof(VisibilityRule), typeof(ImplementationRule) }, rulesService.GetRulesForCodeType(CodeTypes.Method).Select(rule => rule.GetType()).ToArray());
                // None gets no rules at all.
                Assert.Empty(rulesService.GetRulesForCodeType(CodeTypes.None));

                // Closing the solution drops the loaded rules, so even Field gets none.
                rulesService.SolutionClosed();
                Assert.Empty(rulesService.GetRulesForCodeType(CodeTypes.Field));

                // Files of other projects are not rule files, whatever their name.
                rulesService.AddFile("Sample", Path.Combine(solution.FolderPath, "Code Style Enforcer", RulesHelper.NameRulesFileName));
                // The added path lies in the solution's rule folder and has the name rules file
                // name, yet adding it under the project Sample brings no rules back.
                Assert.Empty(rulesService.GetRulesForCodeType(CodeTypes.Field));
            }
        }

        [Fact]
        public void Settings_AreSavedAndLoaded()
        {
            using (TestSolution solution = new TestSolution("Empty.cs", "class Empty { }"))
            {
                Project project = SolutionManager.Instance.ActiveProject;
                // A project counts as active by default, and Active starts out null, not false.
                Assert.True(LocalSettings.Instance.GetActiveState(project));
                Assert.Null(LocalSettings.Instance.Active);

                // Save is called only on GlobalSettings; the local values set here are still
                // expected back after LocalSettings.Load below.
                LocalSettings.Instance.Active = true;
                LocalSettings.Instance.RulesLocation = RulesLocation.Global;
                LocalSettings.Instance.SetActiveState(project, false);
                GlobalSettings.Instance.GlobalRulesFolderPath = solution.FilePath("Rules");
                GlobalSettings.Instance.Save();

                // Clearing the values in memory first makes sure the assertions below see what
                // Load read back.
                LocalSettings.Instance.Active = null;
                LocalSettings.Instance.InactiveProjects.Clear();
                GlobalSettings.Instance.GlobalRulesFolderPath = null;
                LocalSettings.Instance.Load();
                GlobalSettings.Instance.Load();

                Assert.False(LocalSettings.Instance.GetActiveState(project));
                Assert.True(LocalSettings.Instance.Active);
                Assert.Equal(RulesLocation.Global, LocalSettings.Instance.RulesLocation);
                Assert.Equal(solution.FilePath("Rules"), GlobalSettings.Instance.GlobalRulesFolderPath);
                // GlobalSettings keeps its own RulesLocation of Local, apart from the Global set
                // on LocalSettings.
                Assert.Equal(RulesLocation.Local, GlobalSettings.Instance.RulesLocation);

                // Switching the project back on restores the default active state.
                LocalSettings.Instance.SetActiveState(project, true);
                Assert.True(LocalSettings.Instance.GetActiveState(project));
            }
        }

        [Fact]
        public void AddGlobalRuleFileIfMissing_CopiesOnce_AndKeepsAnExistingFile()
        {
            using (TestSolution solution = new TestSolution())
            {
                string globalFolderPath = solution.FilePath("Global");
                // The first call copies the default name rules file into the Global folder and
                // returns the path of the copy.
                string globalFilePath = RulesHelper.AddGlobalRuleFileIfMissing(RulesHelper.DefaultRulesFolderPath, globalFolderPath, RulesHelper.NameRulesFileName);

                Assert.Equal(Path.Combine(globalFolderPath, RulesHelper.NameRulesFileName), globalFilePath);
                Assert.Equal(File.ReadAllText(Path.Combine(RulesHelper.DefaultRulesFolderPath, RulesHelper.NameRulesFileName)), File.ReadAllText(globalFilePath));

                // Overwriting the copy and calling again leaves the new content, so an existing
                // file is kept, not replaced.
                File.WriteAllText(globalFilePath, "<Rules />");
                RulesHelper.AddGlobalRuleFileIfMissing(RulesHelper.DefaultRulesFolderPath, globalFolderPath, RulesHelper.NameRulesFileName);
                Assert.Equal("<Rules />", File.ReadAllText(globalFilePath));

                // With the solution folder as source, the call returns an empty string instead of
                // a path.
                Assert.Equal(string.Empty, RulesHelper.AddGlobalRuleFileIfMissing(solution.FolderPath, solution.FilePath("Other"), RulesHelper.NameRulesFileName));
            }
        }
    }
}
