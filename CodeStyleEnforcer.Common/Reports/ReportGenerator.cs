/*
 * Writes an XML report of rule violations for every file in the active solution on a background
 * thread. GenerateReport first copies the chosen XSL template beside the target file, so the
 * report's stylesheet reference, a bare file name, resolves. Generate then walks each file's
 * element tree depth-first, asks the RulesEngine for violations, and writes one File element per
 * file with violations. FileProcessed fires once per file and Done fires at the end, both on the
 * worker thread. A stop flag is checked before each file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.StructuralParser;
using log4net;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Reports
{
  public class ReportGenerator
  {
    private static readonly ILog m_Log = LogManager.GetLogger(typeof(ReportGenerator));

    private const string ReportTemplatesFolderName = "ReportTemplates";
    private const string TemplateExtension = ".xsl";
    public const string ReportExtension = ".xml";
    
    private string m_TargetReportFilePath;
    private string m_TargetTemplateFilePath;
    /// <summary>
    /// Stop flag polled by the worker before each file. The public setter writes it, but the getter
    /// does not read it.
    /// </summary>
    private bool m_IsGenerating;
    private Thread m_GeneratingThread;
    private RulesEngine m_RulesEngine;

    public event EventHandler FileProcessed;
    public event EventHandler Done;


    public ReportGenerator(RulesEngine rulesEngine)
    {
      this.m_RulesEngine = rulesEngine;
    }

    /// <summary>
    /// Getter and setter differ: setting false only requests a stop, and the getter stays true
    /// until the worker thread has actually exited.
    /// </summary>
    public bool IsGenerating
    {
      get
      {
        if (this.m_GeneratingThread != null && this.m_GeneratingThread.IsAlive)
        {
          return true;
        }

        return false;
      }

      set
      {
        this.m_IsGenerating = value;
      }
    }

    public string TemplatesFolderPath
    {
      get { return Path.Combine(RulesHelper.InstallPath, ReportTemplatesFolderName); }
    }

    /// <summary>
    /// Returns the base names of the ".xsl" files directly inside the templates folder: for
    /// example, "ReportTemplates/Summary.xsl" gives "Summary". Directory.GetFiles throws if the
    /// folder does not exist.
    /// </summary>
    public string[] TemplateNames
    {
      get
      {
        string searchPattern = string.Format("*{0}", TemplateExtension);
        string[] templateFilePaths = Directory.GetFiles(this.TemplatesFolderPath, searchPattern, SearchOption.TopDirectoryOnly);
        for (int index = 0; index < templateFilePaths.Length; index++)
        {
          string templateFilePath = templateFilePaths[index];
          templateFilePaths[index] = Path.GetFileNameWithoutExtension(templateFilePath);
        }

        return templateFilePaths;
      }
    }

    public string GetDefaultReportFileName(string templateFilePath)
    {
      string templateFileName = Path.GetFileName(templateFilePath);
      return Path.ChangeExtension(templateFileName, ReportGenerator.ReportExtension);
    }

    /// <summary>
    /// Maps a name back to "&lt;templates folder&gt;/&lt;name&gt;.xsl", and returns an empty string
    /// when that file does not exist so callers can test for it.
    /// </summary>
    public string GetTemplateFilePath(string templateName)
    {
      string templateFileName = Path.ChangeExtension(templateName, TemplateExtension);
      string templateFilePath = Path.Combine(this.TemplatesFolderPath, templateFileName);
      if (File.Exists(templateFilePath))
      {
        return templateFilePath;
      }

      return string.Empty;
    }

    /// <summary>
    /// Places the template copy beside the report with the same base name: "C:\out\r.xml" gives
    /// "C:\out\r.xsl".
    /// </summary>
    public string GetTargetTemplateFilePath(string targetReportFilePath)
    {
      return Path.ChangeExtension(targetReportFilePath, TemplateExtension);
    }

    public void GenerateReport(string targetReportFilePath, string templateFilePath, ProgressBar progressBar)
    {
      this.m_TargetReportFilePath = targetReportFilePath;
      this.m_TargetTemplateFilePath = this.GetTargetTemplateFilePath(this.m_TargetReportFilePath);
      // Overwrites any earlier copy, so regenerating to the same target refreshes the stylesheet.
      File.Copy(templateFilePath, this.m_TargetTemplateFilePath, true);

      // Set before the worker starts, so a stop request made right after this call is kept.
      this.m_IsGenerating = true;
      this.m_GeneratingThread = new Thread(Generate);
      this.m_GeneratingThread.Start();
    }

    /// <summary>
    /// Depth-first: each element's own violations come before those of its children. An exception
    /// from one element is logged and its children are still visited, while nodes that are not
    /// LanguageElements are skipped along with their subtrees.
    /// </summary>
    private void GetViolations(NodeList nodes, List<ICodeRuleViolation> codeRuleViolations)
    {
      foreach (object node in nodes)
      {
        LanguageElement languageElement = node as LanguageElement;
        if (languageElement == null)
        {
          continue;
        }

        try
        {
          List<ICodeRuleViolation> currentCodeRuleViolations = this.m_RulesEngine.ApplyRules(languageElement);
          if (currentCodeRuleViolations != null)
          {
            codeRuleViolations.AddRange(currentCodeRuleViolations);
          }
        }
        catch (Exception e)
        {
          string message = string.Format("Unable to retrieve CodeType for '{0}' of type '{1}', while generating report.", languageElement.Name, languageElement.ElementType);
          m_Log.Error(message, e);
        }

        this.GetViolations(languageElement.Nodes, codeRuleViolations);
      }
    }

    /// <summary>
    /// Example: folder "C:\Sln" and file "C:\Sln\Src\A.cs" give "Src/A.cs", with forward slashes as
    /// produced by Uri.
    /// </summary>
    public string GetRelativeFilePath(string filePath, string relativeToFolderPath)
    {
      // Uri can only work with files and folders.
      // Work around it.
      Uri workspacesPathUri = new Uri(relativeToFolderPath + "\\Dummy.cs");
      Uri filePathUri = new Uri(filePath);
      Uri relativeUri = workspacesPathUri.MakeRelativeUri(filePathUri);
      // A relative Uri escapes its text, e.g. a space as %20; the report shows the path as written.
      return Uri.UnescapeDataString(relativeUri.ToString());
    }

    /// <summary>
    /// Runs on the worker thread. The output has the shape Violations &gt; File Path &gt; Violation
    /// Column/Row/Type with the description as text.
    /// </summary>
    private void Generate()
    {
      XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
      xmlWriterSettings.Indent = true;

      using (XmlWriter writer = XmlWriter.Create(this.m_TargetReportFilePath, xmlWriterSettings))
      {
        writer.WriteStartDocument();
        // href holds only the copied template's file name, so the report and stylesheet must stay
        // in the same folder.
        writer.WriteProcessingInstruction("xml-stylesheet", string.Format("type=\"text/xsl\" href=\"{0}\"", Path.GetFileName(this.m_TargetTemplateFilePath)));

        writer.WriteStartElement("Violations");

        foreach (SourceFile sourceFile in CodeRush.Source.ActiveSolution.AllFiles)
        {
          // A stop request ends the loop, but the using block still closes the elements and the
          // file, and Done still fires.
          if (this.m_IsGenerating == false)
          {
            break;
          }

          List<ICodeRuleViolation> codeRuleViolations = new List<ICodeRuleViolation>();
          this.GetViolations(sourceFile.Nodes, codeRuleViolations);
          
          // Files without violations write nothing but still advance progress, so the progress
          // count matches the number of files.
          if (codeRuleViolations.Count == 0)
          {
            this.FireFileProcessed();
            continue;
          }

          writer.WriteStartElement("File");
          string filePath = this.GetRelativeFilePath(sourceFile.FilePath, SolutionManager.Instance.SolutionFolderPath);
          writer.WriteAttributeString("Path", filePath);
          
          foreach (ICodeRuleViolation codeRuleViolation in codeRuleViolations)
          {
            SourcePoint position = codeRuleViolation.Range.Start;
            writer.WriteStartElement("Violation");
            // Column comes from the start point's Offset and Row from its Line.
            writer.WriteAttributeString("Column", position.Offset.ToString());
            writer.WriteAttributeString("Row", position.Line.ToString());
            writer.WriteAttributeString("Type", codeRuleViolation.RuleType.ToString());
            writer.WriteString(codeRuleViolation.Description);
            writer.WriteEndElement();
          }

          writer.WriteEndElement();
          this.FireFileProcessed();
        }

        writer.WriteEndElement();
        writer.WriteEndDocument();
      }

      this.FireDone();
    }

    /// <summary>
    /// Raised on the worker thread, so UI handlers must marshal to their own thread.
    /// </summary>
    private void FireFileProcessed()
    {
      if (this.FileProcessed != null)
      {
        this.FileProcessed(this, EventArgs.Empty);
      }
    }

    private void FireDone()
    {
      if (this.Done != null)
      {
        this.Done(this, EventArgs.Empty);
      }
    }
  }
}
