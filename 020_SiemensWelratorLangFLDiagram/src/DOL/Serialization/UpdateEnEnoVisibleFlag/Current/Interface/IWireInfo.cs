/*
 * Exposes the names of the parameters connected to a part, looked up by its integer UID.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateEnEnoVisibleFlag.Current.Interface
{
    internal interface IWireInfo
    {
        IEnumerable<string> GetConnectedParametersOfPart(int uId);
    }
}
