/*
 * Declares the commands the package menu calls and the solution and project active states it
 * reads.
 */
namespace Jalmera.Galritix.CodeStyleEnforcer.Package.Services
{
    internal interface ICodeStyleEnforcerCommands
    {
        void ToggleActiveSolution();

        void ToggleActiveProject();

        bool IsSolutionActive { get; }

        bool IsProjectActive { get; }

        void GenerateReport();

        void ShowProperties();
    }
}
