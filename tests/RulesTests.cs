/*
 * Runs the rules engine over small C# sources written into a temporary solution and checks the
 * naming, visibility and interface-implementation rules, the ignore attribute, the names the
 * rename smart tag proposes, and saving and reloading rule data. Most tests copy the shipped rule
 * files, optionally change one entry through ChangeRule, and pass the files to a rules service.
 * CheckFile then starts the engine's update for the file and collects the violations element by
 * element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStyleEnforcer.Attributes;
using CodeStyleEnforcer.Stubs;
using DevExpress.CodeRush.StructuralParser;
using Jalmera.Galritix.CodeStyleEnforcer.Common;
using Jalmera.Galritix.CodeStyleEnforcer.Common.SmartTags;
using Xunit;

namespace CodeStyleEnforcer.Tests
{
    public class RulesTests
    {
        private const string AccountCode = @"using System;
using CodeStyleEnforcer.Attributes;

namespace Sample
{
    public class Account : IDisposable
    {
        private int count;
        public int m_Total;

        void IDisposable.Dispose()
        {
        }
    }
}";

        /// <summary>
        /// The update is started before the walk. AllElements goes depth-first with each parent
        /// before its children, so the list keeps the elements' source order, which the tests' line
        /// and rule-type arrays depend on.
        /// </summary>
        private static List<ICodeRuleViolation> CheckFile(TestSolution solution, string fileName, RulesEngine rulesEngine)
        {
            SourceFile sourceFile = solution.SourceFile(fileName);
            rulesEngine.BeginUpdateCodeRuleViolations(sourceFile, Host.GetDocument(solution.FilePath(fileName)));
            return TestSolution.AllElements(sourceFile).SelectMany(rulesEngine.GetRuleViolations).ToList();
        }

        /// <summary>
        /// Switches the method entry of the copied implementation rule file to Implicit before the
        /// service reads the files.
        /// </summary>
        private static RulesEngine ImplicitImplementationEngine(TestSolution solution)
        {
            return new RulesEngine(solution.RulesService(rulesFolderPath =>
                TestSolution.ChangeRule<ImplementationRuleData>(rulesFolderPath, RulesHelper.ImplementationRulesFileName, CodeTypes.Method,
                    ruleData => ruleData.InterfaceImplementation = InterfaceImplementation.Implicit)));
        }

        [Fact]
        public void BadName_PublicField_AndExplicitMemberUnderImplicitRule_AreExactlyTheViolations()
        {
            using (TestSolution solution = new TestSolution("Account.cs", AccountCode))
            {
                List<ICodeRuleViolation> violations = CheckFile(solution, "Account.cs", ImplicitImplementationEngine(solution));

                Assert.Equal(new[] { Rules.Name, Rules.Visibility, Rules.Implementation }, violations.Select(violation => violation.RuleType).ToArray());
                Assert.Equal(new[] { 8, 9, 11 }, violations.Select(violation => violation.Range.Start.Line));
                // Both reasons against "count", the missing prefix and the wrong case, are joined
                // into one description with Environment.NewLine.
                Assert.Equal("Prefix is wrong, should be 'm_'." + Environment.NewLine + "Case is wrong.", violations[0].Description);
                Assert.Equal("Visibility Public is not allowed.", violations[1].Description);
                Assert.Equal("Interface members have to be implemented implicitly.", violations[2].Description);

                // The first smart tag action is the rename, and its proposed name adds the prefix
                // and capitalises the name: "count" becomes "m_Count".
                RenameSmartTagAction renameAction = (RenameSmartTagAction)violations[0].GetSmartTagActions(null).First();
                Assert.Equal("m_Count", renameAction.ValidName);
                Assert.Contains("Use SmartTag to fix.", violations[0].Tooltip);
            }

            // An explicit member's corrected name is its own name without the interface qualifier.
            using (TestSolution solution = new TestSolution("Runner.cs", "interface IRunner\n{\n    void run();\n}\nclass Runner : IRunner\n{\n    void IRunner.run() { }\n}"))
            {
                ICodeRuleViolation explicitRun = CheckFile(solution, "Runner.cs", new RulesEngine(solution.RulesService()))
                    .Single(violation => violation.RuleType == Rules.Name && violation.Range.Start.Line == 7);
                Assert.Equal("Run", ((RenameSmartTagAction)explicitRun.GetSmartTagActions(null).First()).ValidName);
            }
        }

        [Fact]
        public void IgnoreRuleAttribute_InShortOrQualifiedForm_TurnsEachRuleOff()
        {
            // The three replacements cover the short attribute name, the fully qualified name with
            // a qualified Rules value, and the name with the Attribute suffix. The last one puts
            // two attributes on one member, each turning off a different rule.
            string code = AccountCode
                .Replace("private int count;", "[CSEIgnoreRule(Rules.Name, \"legacy\")] private int count;")
                .Replace("public int m_Total;", "[CodeStyleEnforcer.Attributes.CSEIgnoreRule(CodeStyleEnforcer.Attributes.Rules.Visibility, \"interop\")] public int m_Total;")
                .Replace("void IDisposable.Dispose()", "[CSEIgnoreRuleAttribute(Rules.Implementation, \"why\"), CSEIgnoreRule(Rules.Name, \"other\")] void IDisposable.Dispose()");
            using (TestSolution solution = new TestSolution("Account.cs", code))
            {
                // The same file produces three violations without the attributes, so the empty
                // result shows that each attribute removed its own rule's violation.
                Assert.Empty(CheckFile(solution, "Account.cs", ImplicitImplementationEngine(solution)));
            }
        }

        [Fact]
        public void VisibilityRule_WithExplicitFlag_WantsTheVisibilityWritten()
        {
            // Run has no written visibility, Stop is private, which the rule allows, and Go is
            // protected, which it does not. So Run and Go are reported, in source order.
            const string code = @"class Runner
{
    void Run() { }
    private void Stop() { }
    protected void Go() { }
}";
            using (TestSolution solution = new TestSolution("Runner.cs", code))
            {
                RulesEngine rulesEngine = new RulesEngine(solution.RulesService(rulesFolderPath =>
                    TestSolution.ChangeRule<VisibilityRuleData>(rulesFolderPath, RulesHelper.VisibilityRulesFileName, CodeTypes.Method,
                        ruleData => ruleData.AllowedVisibility = Visibility.Public | Visibility.Private | Visibility.Explicit)));

                List<ICodeRuleViolation> violations = CheckFile(solution, "Runner.cs", rulesEngine);

                Assert.Equal(new[] { "Visibility has to be written explicitly.", "Visibility Protected is not allowed." }, violations.Select(violation => violation.Description));
            }
        }

        [Fact]
        public void ImplementationRule_FindsTheInterfaceMemberBySignature_UnderImplicitAndExplicit()
        {
            const string code = @"interface IRunner
{
    void Run(int times);
    int Count { get; }
    string Name { get; }
}

class Runner : IRunner
{
    void IRunner.Run(int times) { }
    int IRunner.Count { get { return 0; } }
    public string Name { get { return null; } }
    void Run(string name) { }
}";
            // Each setting gets a new solution. RulesService copies the rule files with File.Copy
            // without overwrite, so calling it twice on the same folder would throw because the
            // files already exist.
            foreach (InterfaceImplementation implementation in new[] { InterfaceImplementation.Implicit, InterfaceImplementation.Explicit })
            {
                using (TestSolution solution = new TestSolution("Runner.cs", code))
                {
                    // Both the Method and the Property entries are changed, because the interface
                    // has one method and two properties.
                    RulesEngine rulesEngine = new RulesEngine(solution.RulesService(rulesFolderPath =>
                    {
                        TestSolution.ChangeRule<ImplementationRuleData>(rulesFolderPath, RulesHelper.ImplementationRulesFileName, CodeTypes.Method,
                            ruleData => ruleData.InterfaceImplementation = implementation);
                        TestSolution.ChangeRule<ImplementationRuleData>(rulesFolderPath, RulesHelper.ImplementationRulesFileName, CodeTypes.Property,
                            ruleData => ruleData.InterfaceImplementation = implementation);
                    }));

                    // Only implementation-rule findings are compared, so violations of other rules
                    // in the same file do not affect the result.
                    List<ICodeRuleViolation> violations = CheckFile(solution, "Runner.cs", rulesEngine).Where(violation => violation.RuleType == Rules.Implementation).ToList();

                    if (implementation == InterfaceImplementation.Implicit)
                        Assert.Equal(new[] { 10, 11 }, violations.Select(violation => violation.Range.Start.Line));
                    else
                        Assert.Equal(new[] { "12: Interface members have to be implemented explicitly." }, violations.Select(violation => violation.Range.Start.Line + ": " + violation.Description));
                }
            }
        }

        [Fact]
        public void NameRule_CreatesValidNames()
        {
            // The rules are built straight from rule data, so no solution or rule files are
            // needed.
            NameRule fieldRule = new NameRule(new NameRuleData { Prefix = "m_", Case = IdentifierCase.Pascal });
            NameRule interfaceRule = new NameRule(new NameRuleData { Prefix = "I", Case = IdentifierCase.Pascal });
            NameRule exceptionRule = new NameRule(new NameRuleData { Suffix = "Exception", Case = IdentifierCase.Pascal });
            NameRule localRule = new NameRule(new NameRuleData { Case = IdentifierCase.Camel, AllowDigits = true });

            // The leading underscore is dropped, the rest is Pascal-cased, and the prefix is
            // added: "_count" becomes "m_Count".
            Assert.Equal("m_Count", fieldRule.CreateValidName("_count"));
            Assert.Equal("IRunner", interfaceRule.CreateValidName("runner"));
            Assert.Equal("ParseException", exceptionRule.CreateValidName("Parse"));
            // Camel case lowers only the first letter, and AllowDigits keeps the 2: "Value2"
            // becomes "value2".
            Assert.Equal("value2", localRule.CreateValidName("Value2"));
            // A name that is already valid apart from the prefix keeps its body; Substring(2)
            // removes the two-character "m_" before comparing.
            Assert.Equal("Count", fieldRule.CreateValidName("Count").Substring(2));
        }

        [Fact]
        public void RulesData_SavesLoadsAndLoadsDefaults()
        {
            using (TestSolution solution = new TestSolution())
            {
                string ruleFilePath = solution.FilePath(RulesHelper.NameRulesFileName);
                // RulesData loads from LocalRulesFilePath, so the shipped name rules file is first
                // copied there.
                File.Copy(Path.Combine(RulesHelper.DefaultRulesFolderPath, RulesHelper.NameRulesFileName), ruleFilePath);
                RulesData<NameRuleData> rulesData = new RulesData<NameRuleData> { LocalRulesFilePath = ruleFilePath };
                rulesData.Load();
                rulesData.GetRuleData(CodeTypes.Field).Prefix = "f_";
                rulesData.GetRuleData(CodeTypes.Field).AllowAccentedChars = false;
                rulesData.Save();

                RulesData<NameRuleData> reloaded = new RulesData<NameRuleData> { LocalRulesFilePath = ruleFilePath };
                reloaded.Load();
                Assert.Equal("f_", reloaded.GetRuleData(CodeTypes.Field).Prefix);
                Assert.False(reloaded.GetRuleData(CodeTypes.Field).AllowAccentedChars);
                // Entries that were not edited, such as the Exception suffix, come through the
                // save and reload unchanged.
                Assert.Equal("Exception", reloaded.GetRuleData(CodeTypes.Exception).Suffix);

                // LoadDefaults replaces the saved values with the shipped ones, so the field
                // prefix goes back to "m_". OperatorOverload has no entry there, and GetRuleData
                // returns null for it.
                reloaded.LoadDefaults();
                Assert.Equal("m_", reloaded.GetRuleData(CodeTypes.Field).Prefix);
                Assert.Null(reloaded.GetRuleData(CodeTypes.OperatorOverload));
            }
        }
    }
}
