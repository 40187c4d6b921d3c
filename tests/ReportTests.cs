/*
 * Checks that generating a report over a two-file solution writes an XML file listing only the
 * file that has violations, with each violation's row, column and rule type, and places a
 * stylesheet next to it. The test waits up to 30 seconds for the generator's Done event before
 * reading the output.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Jalmera.Galritix.CodeStyleEnforcer.Common;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Reports;
using Xunit;

namespace CodeStyleEnforcer.Tests
{
    public class ReportTests
    {
        [Fact]
        public void ReportGenerator_WritesTheViolationsOfEachFile_AndSkipsCleanFiles()
        {
            using (TestSolution solution = new TestSolution(
                "Clean.cs", "class Clean\n{\n    private int m_Count;\n}",
                "Bad Code.cs", "class Bad\n{\n    private int count;\n    public int m_Total;\n}"))
            {
                ReportGenerator reportGenerator = new ReportGenerator(new RulesEngine(solution.RulesService()));
                string reportFilePath = solution.FilePath("Report.xml");
                // The handler is attached before GenerateReport is called, so a Done raised during
                // that call still sets the event and WaitOne returns instead of timing out.
                ManualResetEvent done = new ManualResetEvent(false);
                reportGenerator.Done += (sender, e) => done.Set();

                // Single() makes the test fail unless exactly one template is offered.
                reportGenerator.GenerateReport(reportFilePath, reportGenerator.GetTemplateFilePath(reportGenerator.TemplateNames.Single()), null);

                Assert.True(done.WaitOne(30000));
                XElement file = XDocument.Load(reportFilePath).Root.Elements("File").Single();
                Assert.Equal("Bad Code.cs", (string)file.Attribute("Path"));
                // Columns are 1-based: "    private int count;" has 4 spaces, "private " and "int
                // " before the name, so the name starts at column 17; "    public int m_Total;"
                // gives 4+7+4, so column 16.
                Assert.Equal(new[] { "3 17 Name", "4 16 Visibility" }, file.Elements("Violation")
                    .Select(violation => string.Format("{0} {1} {2}", violation.Attribute("Row").Value, violation.Attribute("Column").Value, violation.Attribute("Type").Value)).ToArray());
                Assert.True(File.Exists(solution.FilePath("Report.xsl")));
            }
        }
    }
}
