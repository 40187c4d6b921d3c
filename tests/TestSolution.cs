using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStyleEnforcer.Stubs;
using DevExpress.CodeRush.StructuralParser;
using Jalmera.Galritix.CodeStyleEnforcer.Common;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Services;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Settings;
using Jalmera.Galritix.CodeStyleEnforcer.Package.Services;
using Xunit;

// The host, the settings and the engine factory are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CodeStyleEnforcer.Tests
{
    /// <summary>
    /// A temporary folder holding C# files, opened as the solution in the stand-ins; the user's
    /// documents point into it and the working folder is the one the shipped files are copied to.
    /// </summary>
    internal sealed class TestSolution : IDisposable
    {
        public TestSolution(params string[] fileNamesAndCode)
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            FolderPath = Path.Combine(Path.GetTempPath(), "cse-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(FolderPath);
            for (int index = 0; index < fileNamesAndCode.Length; index += 2)
                File.WriteAllText(FilePath(fileNamesAndCode[index]), fileNamesAndCode[index + 1]);

            GlobalSettings.Instance.CSEDocumentsFolderPath = Path.Combine(FolderPath, "Documents");
            GlobalSettings.Instance.Load();
            Host.OpenSolution(FolderPath);
            LocalSettings.Instance.Load();
        }

        public string FolderPath { get; private set; }

        public string FilePath(string fileName)
        {
            return Path.Combine(FolderPath, fileName);
        }

        public SourceFile SourceFile(string fileName)
        {
            return Host.GetSourceFile(FilePath(fileName));
        }

        /// <summary>
        /// The rules service as the package builds it, given the rule files as its project events
        /// hand them on: the shipped ones, or copies changed by the given action.
        /// </summary>
        public ICodeStyleEnforcerRulesService RulesService(Action<string> changeRuleFiles = null)
        {
            string rulesFolderPath = Path.Combine(FolderPath, "Code Style Enforcer");
            Directory.CreateDirectory(rulesFolderPath);
            string[] ruleFileNames = { RulesHelper.NameRulesFileName, RulesHelper.VisibilityRulesFileName, RulesHelper.ImplementationRulesFileName };
            foreach (string ruleFileName in ruleFileNames)
                File.Copy(Path.Combine(RulesHelper.DefaultRulesFolderPath, ruleFileName), Path.Combine(rulesFolderPath, ruleFileName));

            if (changeRuleFiles != null)
                changeRuleFiles(rulesFolderPath);

            ICodeStyleEnforcerRulesService rulesService = new CodeStyleEnforcerRulesService(null);
            foreach (string ruleFileName in ruleFileNames)
                rulesService.AddFile("Code Style Enforcer", Path.Combine(rulesFolderPath, ruleFileName));

            return rulesService;
        }

        public static IEnumerable<LanguageElement> AllElements(LanguageElement root)
        {
            foreach (LanguageElement node in root.Nodes)
            {
                yield return node;
                foreach (LanguageElement child in AllElements(node))
                    yield return child;
            }
        }

        public static LanguageElement Element(LanguageElement root, string name)
        {
            return AllElements(root).First(element => element.Name == name);
        }

        /// <summary>
        /// Sets one rule file's value for a code type, through the rules data the service reads.
        /// </summary>
        public static void ChangeRule<T>(string rulesFolderPath, string ruleFileName, CodeTypes codeType, Action<T> change) where T : RuleData
        {
            RulesData<T> rulesData = new RulesData<T>();
            rulesData.LocalRulesFilePath = Path.Combine(rulesFolderPath, ruleFileName);
            rulesData.Load();
            change(rulesData.GetRuleData(codeType));
            rulesData.Save();
        }

        public void Dispose()
        {
            Host.CloseSolution();
            Directory.Delete(FolderPath, true);
        }
    }
}
