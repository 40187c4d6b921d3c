using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Services
{
    /// <summary>
    /// The rules of the open solution, loaded from its rule files, and whether the enforcer is on.
    /// </summary>
    public interface ICodeStyleEnforcerRulesService
    {
        void SolutionOpened();

        void SolutionClosed();

        void AddFile(string projectName, string projectItemFilePath);

        void RemoveFile(string projectName, string projectItemFilePath);

        IEnumerable<ICodeRule> GetRulesForCodeType(CodeTypes codeType);

        bool IsActive { get; }

        event EventHandler Activated;

        event EventHandler Deactivated;
    }

    /// <summary>
    /// The service type the package registers the rules service under.
    /// </summary>
    [Guid("43a2ec27-4682-497d-88a5-c4e8fbd8525d")]
    public interface SCodeStyleEnforcerRulesService
    {
    }
}
