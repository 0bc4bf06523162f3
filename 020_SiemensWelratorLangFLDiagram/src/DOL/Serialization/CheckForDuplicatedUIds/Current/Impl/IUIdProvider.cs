/*
 * Lets a net element report every UId that it or its references use.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckForDuplicatedUIds.Current.Impl
{
    internal interface IUIdProvider
    {
        IEnumerable<int> UsedUIds { get; }
    }
}
