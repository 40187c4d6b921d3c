namespace Jalmera.Galritix.CodeStyleEnforcer.Package.Services
{
    /// <summary>
    /// The service type of the package's solution service, which has no members yet.
    /// </summary>
    public interface ISolutionService
    {
    }
}
