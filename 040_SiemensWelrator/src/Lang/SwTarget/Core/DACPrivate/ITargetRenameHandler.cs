/*
 * Contract for a callback that receives renamed targets and whether their context is read-only.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.SwTarget.Core.DACPrivate
{
    internal interface ITargetRenameHandler
    {
        void OnTargetChanged(IEnumerable<TargetData> renamed, bool readOnlyContext);

    }
}
