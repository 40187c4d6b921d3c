/*
 * Checks the options view models for name and visibility rules: where their rule files live,
 * moving them to another global folder, saving, loading back and resetting to defaults. Each
 * rule-file test runs in its own TestSolution and reads the saved files back with new RulesData
 * objects, so the result comes from disk and not from the view models' memory. The last test
 * checks VisibilityViewModel's flags and description text alone, without files.
 */
using System.IO;
using System.Linq;
using Jalmera.Galritix.CodeStyleEnforcer.Common;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Options.ViewModels;
using Xunit;

namespace CodeStyleEnforcer.Tests
{
    public class OptionsTests
    {
        [Fact]
        public void RuleOptions_ChangeTheGlobalFolder_SaveAndLoadDefaults_ThroughTheCommonInterface()
        {
            using (TestSolution solution = new TestSolution())
            {
                NameRuleOptionsViewModel nameOptions = new NameRuleOptionsViewModel();
                VisibilityRuleOptionsViewModel visibilityOptions = new VisibilityRuleOptionsViewModel();
                // Both models are held through one interface type, so the folder change, save and
                // reset below go through the common interface and not the concrete classes.
                IRuleOptionsViewModel<RuleData>[] ruleOptions = { nameOptions, visibilityOptions };

                // Built from a file name, the options copy the shipped file into the global rules folder.
                Assert.Equal(Path.Combine(RulesHelper.GlobalRulesFolderPath, RulesHelper.NameRulesFileName), nameOptions.RulesData.LocalRulesFilePath);

                string newFolderPath = solution.FilePath("NewRules");
                // The call returns the rule file path in the new folder, here NewRules under the
                // solution folder joined with the name rules file name.
                Assert.Equal(Path.Combine(newFolderPath, RulesHelper.NameRulesFileName), ruleOptions[0].ChangeGlobalRuleFileLocation(newFolderPath));
                ruleOptions[1].ChangeGlobalRuleFileLocation(newFolderPath);

                // A field prefix of "f_" and Public allowed for fields are the two edits that must
                // show up in the saved files.
                nameOptions.RulesData.GetRuleData(CodeTypes.Field).Prefix = "f_";
                VisibilityViewModel fieldVisibility = visibilityOptions.VisibilityViewModels.First(row => row.CodeType == CodeTypes.Field);
                fieldVisibility.Public = true;
                foreach (IRuleOptionsViewModel<RuleData> options in ruleOptions)
                    options.Save();

                // New RulesData objects pointed at the new folder read what Save wrote there.
                RulesData<NameRuleData> savedNames = new RulesData<NameRuleData> { LocalRulesFilePath = Path.Combine(newFolderPath, RulesHelper.NameRulesFileName) };
                savedNames.Load();
                RulesData<VisibilityRuleData> savedVisibilities = new RulesData<VisibilityRuleData> { LocalRulesFilePath = Path.Combine(newFolderPath, RulesHelper.VisibilityRulesFileName) };
                savedVisibilities.Load();
                Assert.Equal("f_", savedNames.GetRuleData(CodeTypes.Field).Prefix);
                // Only Public was turned on, so Private must come from the rule file loaded
                // before, and the saved flags combine both.
                Assert.Equal(Visibility.Public | Visibility.Private, savedVisibilities.GetRuleData(CodeTypes.Field).AllowedVisibility);

                int refills = 0;
                // Counts changes to the name rules collection, so the test can tell that
                // LoadDefaults refilled it.
                nameOptions.RulesData.Data.CollectionChanged += (sender, e) => refills++;
                foreach (IRuleOptionsViewModel<RuleData> options in ruleOptions)
                    options.LoadDefaults();

                Assert.NotEqual(0, refills);

                // The defaults bring back the "m_" field prefix and turn Public off for fields,
                // undoing both edits.
                Assert.Equal("m_", nameOptions.RulesData.GetRuleData(CodeTypes.Field).Prefix);
                Assert.False(visibilityOptions.VisibilityViewModels.First(row => row.CodeType == CodeTypes.Field).Public);
            }
        }

        [Fact]
        public void VisibilityOptions_AfterAFolderChange_ShowAndSaveTheNewFolderRules()
        {
            using (TestSolution solution = new TestSolution())
            {
                VisibilityRuleOptionsViewModel visibilityOptions = new VisibilityRuleOptionsViewModel();
                // Under the rules in use before the folder change, fields do not allow Public.
                Assert.False(visibilityOptions.VisibilityViewModels.First(row => row.CodeType == CodeTypes.Field).Public);

                string newFolderPath = solution.FilePath("NewRules");
                // The new folder gets a copy of the default visibility file, with the field rule
                // then set to Public only.
                Directory.CreateDirectory(newFolderPath);
                File.Copy(Path.Combine(RulesHelper.DefaultRulesFolderPath, RulesHelper.VisibilityRulesFileName), Path.Combine(newFolderPath, RulesHelper.VisibilityRulesFileName));
                TestSolution.ChangeRule<VisibilityRuleData>(newFolderPath, RulesHelper.VisibilityRulesFileName, CodeTypes.Field,
                    ruleData => ruleData.AllowedVisibility = Visibility.Public);

                ((IRuleOptionsViewModel<VisibilityRuleData>)visibilityOptions).ChangeGlobalRuleFileLocation(newFolderPath);
                // After the folder change the rows must show the new folder's file, so Public is
                // now on for fields.
                Assert.True(visibilityOptions.VisibilityViewModels.First(row => row.CodeType == CodeTypes.Field).Public);

                ((IRuleOptionsViewModel<VisibilityRuleData>)visibilityOptions).Save();
                RulesData<VisibilityRuleData> savedVisibilities = new RulesData<VisibilityRuleData> { LocalRulesFilePath = Path.Combine(newFolderPath, RulesHelper.VisibilityRulesFileName) };
                savedVisibilities.Load();
                // Saving writes back exactly Public, so Save writes to the new folder's file and
                // keeps the value loaded from it.
                Assert.Equal(Visibility.Public, savedVisibilities.GetRuleData(CodeTypes.Field).AllowedVisibility);
            }
        }

        [Fact]
        public void VisibilityViewModel_KeepsFlagsAndDescriptionInStep()
        {
            // An empty set of flags is described as "none".
            VisibilityViewModel row = new VisibilityViewModel(CodeTypes.Method, Visibility.None);
            Assert.Equal("none", row.AllowedVisibilitiesDescription);

            row.Private = true;
            row.Public = true;
            row.IsExplicitRequired = true;
            // IsExplicitRequired maps to the Explicit flag, but the description below lists only
            // access levels, with public before private.
            Assert.Equal(Visibility.Public | Visibility.Private | Visibility.Explicit, row.AllowedVisibility);
            Assert.Equal("public, private", row.AllowedVisibilitiesDescription);

            row.Internal = row.ProtectedInternal = row.Protected = true;
            // All five access levels with explicit required give the short form "any".
            Assert.Equal("any", row.AllowedVisibilitiesDescription);

            row.IsExplicitRequired = false;
            // Without explicit, all five levels are spelled out instead of "any", in the order
            // public, internal, protected internal, protected, private.
            Assert.Equal("public, internal, protected internal, protected, private", row.AllowedVisibilitiesDescription);
            // A row built from Visibility.All starts with IsExplicitRequired set.
            Assert.True(new VisibilityViewModel(CodeTypes.Field, Visibility.All).IsExplicitRequired);
        }
    }
}
