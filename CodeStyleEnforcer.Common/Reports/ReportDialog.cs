/*
 * Lets the user pick an XSL report template and a target file, then drives a ReportGenerator while
 * showing its progress. On Generate, the files of the active solution are counted on a pool thread
 * while the UI thread keeps pumping messages. The count sets the progress bar maximum, and only
 * then is the generator started. The generator raises FileProcessed and Done on its own thread, so
 * their handlers re-invoke themselves on the UI thread. Closing the form during a run asks whether
 * to abort. An abort detaches the handlers and clears the generator's stop flag, and m_IsClosed
 * stops a run that is still counting from starting.
 */
using System;
using System.Windows.Forms;
using DevExpress.CodeRush.Core;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Services;
using log4net;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Reports
{
  public partial class ReportDialog : Form
  {
    private const string InitialStatus = "Report generation can be a lengthy process.";
    private const string GeneratingReportStatus = "Generating report...";
    private const string DoneStatus = "Report generated!";

    private static readonly ILog m_Log = LogManager.GetLogger(typeof(ReportDialog));

    private ReportGenerator m_ReportGenerator;
    /// <summary>
    /// Set by OnClosing and read after the file count, so a form closed during counting never
    /// starts the worker.
    /// </summary>
    private bool m_IsClosed;

    public ReportDialog(ICodeStyleEnforcerRulesService codeStyleEnforcerRulesService)
    {
      InitializeComponent();
      RulesEngine rulesEngine = new RulesEngine(codeStyleEnforcerRulesService);

      this.m_ReportGenerator = new ReportGenerator(rulesEngine);

      this.m_Status.Text = InitialStatus;

      this.m_SaveReportDialog.DefaultExt = ReportGenerator.ReportExtension;
      // With ".xml" this gives "Report Files (*.xml)|*.xml".
      this.m_SaveReportDialog.Filter = string.Format("Report Files (*{0})|*{0}", ReportGenerator.ReportExtension);

      this.m_ReportGenerator.Done += this.OnDone;
      this.m_ReportGenerator.FileProcessed += this.OnFileProcessed;

      foreach (string templateName in m_ReportGenerator.TemplateNames)
      {
        this.m_ReportTypes.Items.Add(templateName);
      }

      // With no templates nothing is selected, so the combo text stays empty. GetTemplateFilePath
      // then finds no file, and Generate only logs a warning.
      if (this.m_ReportTypes.Items.Count > 0)
      {
        this.m_ReportTypes.SelectedIndex = 0;
      }  
    }

    private string SelectedReportTemplate
    {
      get { return this.m_ReportTypes.Text; }
    }

    private void OnGenerateReport(object sender, EventArgs e)
    {
      string templateFilePath = this.m_ReportGenerator.GetTemplateFilePath(this.SelectedReportTemplate);
      if (string.IsNullOrEmpty(templateFilePath))
      {
        m_Log.WarnFormat("Unable to find template file, {0}.", this.SelectedReportTemplate);
        return;
      }

      // Suggests a name matching the template: for example, ".../ReportTemplates/Summary.xsl"
      // gives "Summary.xml".
      this.m_SaveReportDialog.FileName = this.m_ReportGenerator.GetDefaultReportFileName(templateFilePath);
      this.m_SaveReportDialog.Filter = string.Format("Report Files (*{0})|*{0}", ReportGenerator.ReportExtension);
      if (m_SaveReportDialog.ShowDialog() != DialogResult.OK)
      {
        return;
      }

      string targetReportFilePath = this.m_SaveReportDialog.FileName;
      this.m_Status.Text = GeneratingReportStatus;
      this.m_GenerateReport.Enabled = false;

      // Count the number of files to be parsed before parsing them.
      // We can then display what percentage of the report we have generated
      // through a progress bar.
      this.m_ProgressBar.Style = ProgressBarStyle.Marquee;

      // BeginInvoke runs CountFiles on a pool thread. The loop polls every 100 ms and calls
      // DoEvents so the dialog stays responsive and can still be closed while counting.
      Func<int> countFiles = this.CountFiles;
      var result = countFiles.BeginInvoke(null, null);
      while (result.IsCompleted == false)
      {
        System.Threading.Thread.Sleep(100);
        Application.DoEvents();
      }

      var amountOfFiles = countFiles.EndInvoke(result);

      // Closed while the files were counted: the report is not generated.
      if (this.m_IsClosed)
      {
        return;
      }

      this.m_ProgressBar.Style = ProgressBarStyle.Continuous;
      // The designer sets Step to 1, so one step per FileProcessed fills the bar after exactly
      // this many files.
      this.m_ProgressBar.Maximum = amountOfFiles;
      this.m_ProgressBar.Value = 0;

      // Returns as soon as the worker thread starts, and completion arrives later through OnDone.
      this.m_ReportGenerator.GenerateReport(targetReportFilePath, templateFilePath, this.m_ProgressBar);
    }

    private void OnDone(object sender, EventArgs e)
    {
      this.FinishReportGeneration();
    }

    private void OnFileProcessed(object sender, EventArgs e)
    {
      this.IncreaseProgessBar();
    }

    private int CountFiles()
    {
      int count = 0;
      foreach (DevExpress.CodeRush.StructuralParser.SourceFile sourceFile in CodeRush.Source.ActiveSolution.AllFiles)
      {
        count++;
      }

      return count;
    }

    /// <summary>
    /// Called from the generator's worker thread, so it re-enters itself through Invoke to touch
    /// the bar on the UI thread.
    /// </summary>
    private void IncreaseProgessBar()
    {
      if (this.m_ProgressBar.InvokeRequired)
      {
        this.m_ProgressBar.Invoke(new Action(this.IncreaseProgessBar));
        return;
      }

      this.m_ProgressBar.PerformStep();
    }

    /// <summary>
    /// Done is raised on the worker thread, so this hops to the UI thread before changing controls.
    /// </summary>
    private void FinishReportGeneration()
    {
      if (this.m_GenerateReport.InvokeRequired)
      {
        this.m_GenerateReport.Invoke(new Action(this.FinishReportGeneration));
        return;
      }

      this.m_Status.Text = DoneStatus;
      this.m_GenerateReport.Enabled = true;

      this.OpenGeneratedReport();
    }

    /// <summary>
    /// Uses the last path chosen in the save dialog, which is the report just written, and opens it
    /// with the shell's default handler.
    /// </summary>
    private void OpenGeneratedReport()
    {
      if (this.m_OpenReport.Checked)
      {
        string reportFilePath = this.m_SaveReportDialog.FileName;
        System.Diagnostics.Process.Start(reportFilePath);
      }
    }

    /// <summary>
    /// Asked while Generate is disabled, from the file count until the report is done. Answering
    /// Yes clears the generator's flag, so the worker stops before the next file or does not start
    /// after the count; handlers are detached first so it no longer calls back into the closing form.
    /// </summary>
    private void OnClosing(object sender, FormClosingEventArgs e)
    {
      // IsGenerating reports thread liveness and is false while files are still being counted. The
      // disabled button covers that phase.
      if (this.m_ReportGenerator.IsGenerating || this.m_GenerateReport.Enabled == false)
      {
        DialogResult result = MessageBox.Show("Report is being generated, abort?", "Report Generation", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
        if (result == DialogResult.No)
        {
          e.Cancel = true;
          return;
        }
      }

      this.m_ReportGenerator.Done -= this.OnDone;
      this.m_ReportGenerator.FileProcessed -= this.OnFileProcessed;
      this.m_ReportGenerator.IsGenerating = false;
      this.m_IsClosed = true;
    }
  }
}
