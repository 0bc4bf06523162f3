// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the host's list of search results.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_SearchResult
    {
        void IgnoreResult(int ignore, string text);
    }
}
