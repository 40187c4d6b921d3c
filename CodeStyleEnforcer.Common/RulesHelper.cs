/*
 * Locates the product's install path and rule folders and makes sure rule files exist in the
 * global folder and in the solution. The install path comes from the registry and is cached on the
 * first non-empty result. The default rules folder is derived from it, and the global folder comes
 * from GlobalSettings. The other helpers copy a rule file when it is missing, then add it to a
 * solution folder through EnvDTE, either as a link to the global file or as a local copy. After
 * adding a file they close it in the code editor if it is open.
 */
using System.IO;
using EnvDTE;
using EnvDTE80;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Settings;
using log4net;
using Microsoft.Win32;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
  public static class RulesHelper
  {
    public const string DefaultRulesFolderName = "DefaultRules";
    public const string GlobalRulesFolderName = "CustomRules";
    public const string NameRulesFileName = "NameRules.xml";
    public const string VisibilityRulesFileName = "VisibilityRules.xml";
    public const string ImplementationRulesFileName = "ImplementationRules.xml";

    private static readonly ILog m_Log = LogManager.GetLogger(typeof(RulesHelper));
    /// <summary>
    /// Cached only once non-empty, so a missing registry entry is looked up again on every access.
    /// </summary>
    private static string m_InstallPath;
    private static string m_DefaultRulesFolderPath;
    
    public static string InstallPath
    {
      get
      {
        if (string.IsNullOrEmpty(m_InstallPath))
        {
          m_InstallPath = FindInstallPath();
        }

        return m_InstallPath;
      }
    }

    public static string DefaultRulesFolderPath
    {
      get
      {
        if (string.IsNullOrEmpty(m_DefaultRulesFolderPath))
        {
          m_DefaultRulesFolderPath = Path.Combine(InstallPath, DefaultRulesFolderName);
        }

        return m_DefaultRulesFolderPath;
      }
    }

    public static string GlobalRulesFolderPath
    {
      get { return GlobalSettings.Instance.GlobalRulesFolderPath; }
    }

    private static string FindInstallPath()
    {
      // Reads the value InstallPath under HKLM\SOFTWARE\Code Style Enforcer. A missing key or
      // value gives an empty string, and a non-string value gives null through "as".
      string productKeyPath = string.Format(@"SOFTWARE\{0}", "Code Style Enforcer");
      RegistryKey productKey = Registry.LocalMachine.OpenSubKey(productKeyPath);
      if (productKey == null)
      {
        return string.Empty;
      }

      string installPath = productKey.GetValue("InstallPath", string.Empty) as string;
      productKey.Close();
      return installPath;
    }

    /// <summary>
    /// Returns the global file path if the file already exists. Otherwise it copies the file from
    /// the source folder, creating the global folder if needed. A missing source file is logged and
    /// yields an empty string, while other IO errors propagate.
    /// </summary>
    public static string AddGlobalRuleFileIfMissing(string sourceFolderPath, string globalFolderPath, string ruleFileName)
    {
      string globalRulesFilePath = Path.Combine(globalFolderPath, ruleFileName);
      if (File.Exists(globalRulesFilePath))
      {
        return globalRulesFilePath;
      }

      string sourceRuleFilePath = Path.Combine(sourceFolderPath, ruleFileName);

      // Source and target are the same file (compared case-insensitively), so copying is skipped.
      if (string.Compare(sourceRuleFilePath, globalRulesFilePath, true) == 0)
      {
        return globalRulesFilePath;
      }

      if (Directory.Exists(globalFolderPath) == false)
      {
        Directory.CreateDirectory(globalFolderPath);
      }

      try
      {
        File.Copy(sourceRuleFilePath, globalRulesFilePath);
      }
      catch (FileNotFoundException e)
      {
        m_Log.Error("Unable to copy source rule file to global rules folder.", e);
        return string.Empty;
      }

      return globalRulesFilePath;
    }

    /// <summary>
    /// Copies the global file into place when the local one is missing. The path passed in is
    /// returned in either case.
    /// </summary>
    public static string InitRuleFile(string rulesFilePath, string globalRulesFilePath)
    {
      if (File.Exists(rulesFilePath) == false)
      {
        m_Log.WarnFormat("Rule file, {0}, for existing project item could not be found.", rulesFilePath);
        SolutionManager.Instance.CopyRuleFile(globalRulesFilePath, rulesFilePath);
      }

      return rulesFilePath;
    }

    /// <summary>
    /// Acts only when the solution folder lacks the rule item, and returns an empty string
    /// otherwise. A Global setting links the global file. Local or unset copies it into a physical
    /// "Code Style Enforcer" solution folder.
    /// </summary>
    public static string AddSolutionRuleFileIfMissing(Project solutionFolder, string rulesFileName, string globalRulesFilePath)
    {
      ProjectItem ruleProjectItem = SolutionManager.Instance.FindProjectItem(solutionFolder, rulesFileName);
      
      // Add rule file if missing.
      if (ruleProjectItem == null)
      {
        RulesLocation? rulesLocation = LocalSettings.Instance.RulesLocation;
        // A null RulesLocation already fails the equality test, so unset settings take the local
        // branch.
        if (rulesLocation == RulesLocation.Global && rulesLocation.HasValue == true)
        {
          RulesHelper.LinkGlobalRuleFile(solutionFolder, globalRulesFilePath);
          return globalRulesFilePath;
        }
        else
        {
          return RulesHelper.AddLocalRuleFile(solutionFolder, rulesFileName, globalRulesFilePath);
        }
      }

      return string.Empty;
    }

    private static void LinkGlobalRuleFile(Project solutionFolder, string globalRulesFilePath)
    {
      m_Log.DebugFormat("Linking global rule file, {0}, to solution folder.", globalRulesFilePath);
      RulesHelper.AddFileToProject(solutionFolder, globalRulesFilePath);
    }

    private static string AddLocalRuleFile(Project solutionFolder, string rulesFileName, string globalRulesFilePath)
    {
      m_Log.DebugFormat("Adding local rule file, {0}, to solution folder.", rulesFileName);

      string targetSolutionFolderPath = SolutionManager.Instance.AddPhysicalSolutionFolder(DevExpress.CodeRush.Core.CodeRush.Solution.Active as Solution2, "Code Style Enforcer");
      string ruleFilePath = Path.Combine(targetSolutionFolderPath, rulesFileName);

      // An existing local file is kept, so any edits made to it survive.
      if (File.Exists(ruleFilePath) == false)
      {
        SolutionManager.Instance.CopyRuleFile(globalRulesFilePath, ruleFilePath);
      }
      
      RulesHelper.AddFileToProject(solutionFolder, ruleFilePath);
      return ruleFilePath;
    }

    private static void AddFileToProject(Project project, string filePath)
    {
      ProjectItem projectItem = project.ProjectItems.AddFromFile(filePath);

      RulesHelper.CloseItemInCodeEditor(projectItem);
    }

    /// <summary>
    /// Closes the item's code window without saving, and returns quietly at each step where it is
    /// not open or cannot be found.
    /// </summary>
    private static void CloseItemInCodeEditor(ProjectItem projectItem)
    {
      m_Log.DebugFormat("Closing file, {0}, in code editor.", projectItem.Name);

      bool isOpen = projectItem.get_IsOpen(Constants.vsext_vk_Code);
      if (isOpen == false)
      {
        return;
      }

      DTE2 dte = DevExpress.CodeRush.Core.CodeRush.ApplicationObject as DTE2;
      if (dte == null)
      {
        return;
      }

      Document document = dte.Documents.Item(projectItem.Name);
      if (document == null)
      {
        return;
      }

      document.ActiveWindow.Close(vsSaveChanges.vsSaveChangesNo);
    }
  }
}
