// Stand-in for the host framework: the scopes of the elementary data types a project offers (e.g. those of the S7-1500
// CPUs), as the elementary data type service manages them.
namespace Siemens.Automation.DomainServices
{
    public interface IScopeManagement
    {
        /// <summary>Creates the scope of the name in the project (nothing where it is there already); false when it could not.</summary>
        bool CreateScopeInProject(string scopeName);
    }
}
