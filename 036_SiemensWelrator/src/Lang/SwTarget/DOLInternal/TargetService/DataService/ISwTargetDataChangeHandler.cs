using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService.DataService
{
    /// <summary>
    /// The sw target data change handler, as its users call it.
    /// </summary>
    public interface ISwTargetDataChangeHandler
    {
        void OnTargetChanged(IEnumerable<SwTargetData> added, IEnumerable<ISwTargetId> deleted, IEnumerable<ISwTargetId> renamed, bool readOnlyContext);
    }
}
