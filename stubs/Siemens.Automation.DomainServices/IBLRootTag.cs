// Stand-in for the host framework: Siemens.Automation.DomainServices.IBLRootTag, a tag at the root of a tag table (not a
// member of a structured tag), which keeps the error state of its last check.
namespace Siemens.Automation.DomainServices
{
    public interface IBLRootTag : IBLTag
    {
        /// <summary>The error state of the tag (0 without errors; the low eight bits are mere hints).</summary>
        long RetrieveErrorState();
    }
}
