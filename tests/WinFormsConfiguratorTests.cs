/*
 * Drives the configuration form's name-rules page against the global name rules file. The grid
 * must list the same number of rules as the file, and a prefix edited in the first row must be
 * written to the file when OK is clicked. After that, the Default button must put the shipped "m_"
 * back into the grid.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Jalmera.Galritix.CodeStyleEnforcer.Common;
using Xunit;

namespace CodeStyleEnforcer.Tests
{
    public class WinFormsConfiguratorTests
    {
        [Fact]
        public void NamePage_ShowsTheRuleFile_SavesAChange_AndRestoresTheDefaults()
        {
            using (new TestSolution())
            using (MainForm mainForm = new MainForm())
            {
                // Shown, since PerformClick ignores a button that is not visible.
                mainForm.Show();
                string nameRulesFilePath = Path.Combine(RulesHelper.GlobalRulesFolderPath, RulesHelper.NameRulesFileName);
                // Find searches all descendants, and the parent check picks the grid on the name
                // page among any other controls with the same name.
                DataGridView grid = (DataGridView)mainForm.Controls.Find("m_RulesGrid", true).First(control => control.Parent is NameOptions);

                Assert.Equal(XDocument.Load(nameRulesFilePath).Root.Elements("NameRuleData").Count(), grid.Rows.Count);
                Assert.Equal(CodeTypes.Field, grid.Rows[0].Cells["CodeType"].Value);
                Assert.Equal("m_", grid.Rows[0].Cells["Prefix"].Value);

                grid.Rows[0].Cells["Prefix"].Value = "f_";
                ((Button)mainForm.Controls.Find("m_OK", true).Single()).PerformClick();
                // The saved field rule is read back from disk and found by its CodeType attribute
                // rather than its position.
                XElement fieldRule = XDocument.Load(nameRulesFilePath).Root.Elements("NameRuleData").First(rule => (string)rule.Attribute("CodeType") == "Field");
                Assert.Equal("f_", (string)fieldRule.Element("Prefix"));

                ((Button)mainForm.Controls.Find("m_Default", true).Single()).PerformClick();
                // Only the grid is checked after Default; the file keeps whatever OK last saved.
                Assert.Equal("m_", grid.Rows[0].Cells["Prefix"].Value);
            }
        }
    }
}
