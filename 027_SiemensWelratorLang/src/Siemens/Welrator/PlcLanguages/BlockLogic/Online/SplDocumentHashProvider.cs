using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Online.Matching;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// Class provides hash of a SplDocument object. 
    /// No optimized hash algorithm is used because usually there is a small set of documents (&lt; 10 items).
    /// </summary>
    internal class SplDocumentHashProvider : IMatchHashProvider<SplDocument, SplDocument>
    {
        public int GetHashCode(SplDocument obj)
        {
            // Uses the same fields as SplDocumentMatchRule, so documents that match also get the
            // same hash.
            int hash = obj.Name.GetHashCode();
            foreach (var item in obj.Path)
            {
                // XOR ignores order, so paths with the same segments in another order get the same
                // hash; Matches still tells them apart.
                hash ^= item.GetHashCode();
            }
            return hash;
        }
    }
}
