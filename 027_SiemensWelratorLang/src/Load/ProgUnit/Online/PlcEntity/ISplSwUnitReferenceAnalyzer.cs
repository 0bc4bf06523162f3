/*
 * Declares an analyzer that yields the OnlineIDs of the elements a software unit references, for
 * the given reference target.
 */
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Online;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity
{
    internal interface ISplSwUnitReferenceAnalyzer
    {
        IEnumerable<OnlineID> GetReferencedElements(ISplSwUnit unit, ISplSimpleSwUnitReferenceTarget referenceTarget);
    }
}
