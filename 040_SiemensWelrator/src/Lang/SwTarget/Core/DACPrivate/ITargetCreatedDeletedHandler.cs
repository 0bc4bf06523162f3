/*
 * Contract for a callback that receives added and deleted targets together, plus a read-only flag.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.SwTarget.Core.DACPrivate
{
    internal interface ITargetCreatedDeletedHandler
    {
        void OnTargetCreatedDeleted(IEnumerable<TargetData> added, IEnumerable<TargetData> deleted, bool readOnlyContext);
    }
}
