// Stand-in for Visual Studio's automation objects (EnvDTE) over a solution on disk; see README.
using System;
using EnvDTE;

namespace CodeStyleEnforcer.Stubs.Automation
{
    public class DteStub : DTE
    {
        private readonly SolutionStub m_Solution;

        public DteStub(SolutionStub solution)
        {
            m_Solution = solution ?? throw new ArgumentNullException(nameof(solution));
            m_Solution.Dte = this;
        }

        // What Solution Explorer has selected; ActiveSolutionProjects reports it.
        public Project ActiveProject { get; set; }

        public Solution Solution => m_Solution;
        /// <summary>
        /// This gives at most the one ActiveProject set by hand, while Visual Studio's DTE can
        /// report several projects selected together in Solution Explorer.
        /// </summary>
        public object ActiveSolutionProjects => ActiveProject == null ? new object[0] : new object[] { ActiveProject };
        public DTE DTE => this;
        public DTE Application => this;

        /// <summary>
        /// Every member from here on throws NotImplementedException in this stub, whereas Visual
        /// Studio's DTE performs them or returns values, for example Quit closing the IDE and
        /// Documents listing the open documents.
        /// </summary>
        public void Quit() => throw new NotImplementedException();
        public object GetObject(string Name) => throw new NotImplementedException();
        public Properties get_Properties(string Category, string Page) => throw new NotImplementedException();
        public Window OpenFile(string ViewKind, string FileName) => throw new NotImplementedException();
        public bool get_IsOpenFile(string ViewKind, string FileName) => throw new NotImplementedException();
        public void ExecuteCommand(string CommandName, string CommandArgs) => throw new NotImplementedException();
        public wizardResult LaunchWizard(string VSZFile, ref object[] ContextParams) => throw new NotImplementedException();
        public string SatelliteDllPath(string Path, string Name) => throw new NotImplementedException();
        public string Name => throw new NotImplementedException();
        public string FileName => throw new NotImplementedException();
        public string Version => throw new NotImplementedException();
        public object CommandBars => throw new NotImplementedException();
        public EnvDTE.Windows Windows => throw new NotImplementedException();
        public Events Events => throw new NotImplementedException();
#pragma warning disable CS0618 // obsolete in EnvDTE, still an interface member
        public AddIns AddIns => throw new NotImplementedException();
#pragma warning restore CS0618
        public Window MainWindow => throw new NotImplementedException();
        public Window ActiveWindow => throw new NotImplementedException();
        public vsDisplay DisplayMode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Commands Commands => throw new NotImplementedException();
        public SelectedItems SelectedItems => throw new NotImplementedException();
        public string CommandLineArguments => throw new NotImplementedException();
        public int LocaleID => throw new NotImplementedException();
        public WindowConfigurations WindowConfigurations => throw new NotImplementedException();
        public Documents Documents => throw new NotImplementedException();
        public Document ActiveDocument => throw new NotImplementedException();
        public Globals Globals => throw new NotImplementedException();
        public StatusBar StatusBar => throw new NotImplementedException();
        public string FullName => throw new NotImplementedException();
        public bool UserControl { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ObjectExtenders ObjectExtenders => throw new NotImplementedException();
        public Find Find => throw new NotImplementedException();
        public vsIDEMode Mode => throw new NotImplementedException();
        public ItemOperations ItemOperations => throw new NotImplementedException();
        public UndoContext UndoContext => throw new NotImplementedException();
        public Macros Macros => throw new NotImplementedException();
        public DTE MacrosIDE => throw new NotImplementedException();
        public string RegistryRoot => throw new NotImplementedException();
        public ContextAttributes ContextAttributes => throw new NotImplementedException();
        public SourceControl SourceControl => throw new NotImplementedException();
        public bool SuppressUI { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Debugger Debugger => throw new NotImplementedException();
        public string Edition => throw new NotImplementedException();
    }
}
