// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the search that the host hands to a snap-in.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_Search
    {
        void Find(string searchItem, System.Guid searchType, uint SearchFlags, System.Guid parentObjId, System.Guid objTypeId, IMCOEM_SearchResult pSearchResult);
    }
}
