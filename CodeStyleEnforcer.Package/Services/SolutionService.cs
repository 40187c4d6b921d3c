/*
 * A public ISolutionService implementation with only a parameterless constructor and no members.
 */
namespace Jalmera.Galritix.CodeStyleEnforcer.Package.Services
{
    using EnvDTE;
    using Microsoft.VisualStudio.Shell.Interop;

    public class SolutionService : ISolutionService
    {
        public SolutionService()
        {
        }
    }
}
