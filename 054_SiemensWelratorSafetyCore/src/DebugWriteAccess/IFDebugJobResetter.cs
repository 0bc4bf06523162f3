/*
 * Declares one operation that resets the job type of the given failsafe debug entries.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Safety.Core.DebugWriteAccess
{
	interface IFDebugJobResetter
    {
        void ResetFailsafeJobType(IEnumerable<IFailsafeEntry> failsafeEntries);
    }
}
