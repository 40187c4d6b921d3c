/*
 * Checks which rule violations CodeStyleEnforcerEngine keeps for elements as documents are parsed,
 * partially reparsed and switched, and as the rules service or a project is turned off. A further
 * test checks that MenuManager puts its editor popup at the head of the text editor bar and takes
 * it away again. One static ActivatedRulesService serves all tests. OpenActiveEngine points it at
 * the current solution's rules, gets the engine for it and activates it. The engine tests
 * deactivate it again before they end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStyleEnforcer.Attributes;
using CodeStyleEnforcer.Stubs;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.Menus;
using DevExpress.CodeRush.StructuralParser;
using DevExpress.CodeRush.VSCore;
using Jalmera.Galritix.CodeStyleEnforcer.Common;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Services;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Settings;
using Jalmera.Galritix.CodeStyleEnforcer.Extensions.Core;
using Xunit;

namespace CodeStyleEnforcer.Tests
{
    public class EditorTests
    {
        private const string Code = @"class Account
{
    private int count;
    private int total;
}";

        /// <summary>
        /// Shared by every test in the class; OpenActiveEngine replaces its Rules with those of the
        /// current solution before each use.
        /// </summary>
        private static readonly ActivatedRulesService m_RulesService = new ActivatedRulesService();

        /// <summary>
        /// The rules service as the editor sees it once the package activated it: the package's
        /// rules and its activation events (the activation itself asks through a WPF dialog).
        /// </summary>
        private sealed class ActivatedRulesService : ICodeStyleEnforcerRulesService, IServiceProvider
        {
            /// <summary>
            /// GetRulesForCodeType forwards to this, so it must be set before rules are asked for;
            /// it stays null until OpenActiveEngine runs.
            /// </summary>
            public ICodeStyleEnforcerRulesService Rules { get; set; }

            public bool IsActive { get; private set; }

            public event EventHandler Activated;

            public event EventHandler Deactivated;

            public void Activate()
            {
                IsActive = true;
                // The event is raised without a null check, so with no handler attached this
                // throws NullReferenceException; OpenActiveEngine gets the engine before calling
                // Activate.
                Activated(this, EventArgs.Empty);
            }

            public void Deactivate()
            {
                IsActive = false;
                Deactivated(this, EventArgs.Empty);
            }

            public IEnumerable<ICodeRule> GetRulesForCodeType(CodeTypes codeType)
            {
                return Rules.GetRulesForCodeType(codeType);
            }

            public object GetService(Type serviceType)
            {
                // Only the SCodeStyleEnforcerRulesService key is answered, with this object; any
                // other type gives null.
                return serviceType == typeof(SCodeStyleEnforcerRulesService) ? this : null;
            }

            /// <summary>
            /// Solution and file notifications do nothing here, because the rules come from the
            /// wrapped Rules service.
            /// </summary>
            public void SolutionOpened() { }

            public void SolutionClosed() { }

            public void AddFile(string projectName, string projectItemFilePath) { }

            public void RemoveFile(string projectName, string projectItemFilePath) { }
        }

        /// <summary>
        /// Order: set the rules, get the engine for the service, activate the service, then make
        /// Account.cs the active document the tests read violations for.
        /// </summary>
        private static CodeStyleEnforcerEngine OpenActiveEngine(TestSolution solution)
        {
            m_RulesService.Rules = solution.RulesService();
            CodeStyleEnforcerEngine engine = CodeStyleEnforcerEngineFactory.GetEngine(m_RulesService);
            m_RulesService.Activate();
            Host.Activate(solution.FilePath("Account.cs"));
            return engine;
        }

        [Fact]
        public void Engine_KeepsTheViolationsOfTheParsedDocument()
        {
            // Other.cs is there only as a second document to switch to at the end.
            using (TestSolution solution = new TestSolution("Account.cs", Code, "Other.cs", "class Other { }"))
            {
                CodeStyleEnforcerEngine engine = OpenActiveEngine(solution);
                // This parse is what produces the violations the engine keeps for Account.cs.
                Host.Parse(solution.FilePath("Account.cs"));
                SourceFile sourceFile = solution.SourceFile("Account.cs");
                LanguageElement count = TestSolution.Element(sourceFile, "count");
                LanguageElement total = TestSolution.Element(sourceFile, "total");

                // count breaks exactly one rule, the name rule, and total, declared the same way,
                // has one violation too.
                Assert.Equal(new[] { Rules.Name }, engine.GetRuleViolations(count).Select(violation => violation.RuleType).ToArray());
                Assert.Single(engine.GetRuleViolations(total));

                // A partial parse that deleted the first field and changed only the second one.
                TextDocument document = Host.GetDocument(solution.FilePath("Account.cs"));
                // count is passed as deleted, and total is passed as the changed node.
                EventNexus.RaiseAfterParse(new AfterParseEventArgs(ParseType.Partial, document, sourceFile, new NodeList { count }, total, total));

                // The violations of the deleted field must be gone, while total still has exactly
                // one.
                Assert.Empty(engine.GetRuleViolations(count));
                Assert.Single(engine.GetRuleViolations(total));

                // Another document made active: only its violations are kept.
                Host.Activate(solution.FilePath("Other.cs"));
                // total still exists, but its document is no longer the active one.
                Assert.Empty(engine.GetRuleViolations(total));
                // Leaves the shared service inactive for the next test.
                m_RulesService.Deactivate();
            }
        }

        [Fact]
        public void Engine_GivesNoViolations_WhenDeactivated_OrForAProjectSwitchedOff()
        {
            using (TestSolution solution = new TestSolution("Account.cs", Code))
            {
                CodeStyleEnforcerEngine engine = OpenActiveEngine(solution);
                LanguageElement count = TestSolution.Element(solution.SourceFile("Account.cs"), "count");
                // Baseline: while the service is active the field has violations.
                Assert.NotEmpty(engine.GetRuleViolations(count));

                m_RulesService.Deactivate();
                // Deactivating alone, without a reparse, is expected to empty the result.
                Assert.Empty(engine.GetRuleViolations(count));

                m_RulesService.Activate();
                // With the service active again, the project is switched off and the document
                // reparsed, and count must then have no violations.
                LocalSettings.Instance.SetActiveState(SolutionManager.Instance.ActiveProject, false);
                Host.Parse(solution.FilePath("Account.cs"));
                Assert.Empty(engine.GetRuleViolations(count));
                m_RulesService.Deactivate();
            }
        }

        [Fact]
        public void MenuManager_PutsTheEditorPopupFirst_AndDeletesItOnRemove()
        {
            // Fresh bars keep buttons from other tests out of the counts; the two buttons added
            // next let the test see where the popup lands.
            Manager.Reset();
            MenuBar editorBar = Manager.Menus.Bars[VsCommonBar.TextEditorContextMenu];
            editorBar.AddButton().Caption = "Cut";
            editorBar.AddButton().Caption = "Copy";

            ContextMenu contextMenu = MenuManager.AddEditorContextMenu();
            string clicked = null;
            // The handler records the clicked button's Tag, so the click shows that "m_Count",
            // passed as the second argument, reaches the handler.
            IMenuButton button = contextMenu.AddMenuItem("Rename", "m_Count", (sender, ea) => clicked = ea.Button.Tag);
            ((MenuButton)button).PerformClick();

            // A second call must give back the same ContextMenu; the caption list next shows that
            // no second popup was added, three entries in all.
            Assert.Same(contextMenu, MenuManager.AddEditorContextMenu());
            Assert.Equal(new[] { "Correct CSE Violation", "Cut", "Copy" }, Enumerable.Range(0, editorBar.Count).Select(index => editorBar[index].Caption).ToArray());
            // Cut, the first entry after the popup, must start a group, which separates the popup
            // from the buttons already there.
            Assert.True(editorBar[1].BeginGroup);
            Assert.Equal("m_Count", clicked);

            MenuManager.RemoveEditorContextMenu();
            // Removal leaves just the two buttons that were there before.
            Assert.Equal(2, editorBar.Count);
            // The removed ContextMenu counts as disposed afterwards, so even Clear throws
            // ObjectDisposedException.
            Assert.Throws<ObjectDisposedException>(() => contextMenu.Clear());
        }
    }
}
