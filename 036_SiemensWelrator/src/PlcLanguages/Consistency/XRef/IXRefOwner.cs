/*
 * An owner with an id and a net id that returns its locations listed per integer key.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
    public interface IXRefOwner
    {
        string XRefOwnerId { get; }
        int NetId { get; }

        IDictionary<int, IList<CrossRefLocation>> GetXRefLocations();
    }
}
