/*
 * Declares IO system queries for the multi-assignment check: whether a name extension is in use,
 * and send clock values grouped by a long key.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MultiAssignmentChecker
{
    internal interface IIoSystemAspect
    {
        /// <summary>
        /// The out sequence pairs each IO system core object with its controller config object.
        /// </summary>
        bool IsNameExtensionUsed(out IEnumerable<(ICoreObject plcIoSystemCo, IConfigBase plcIoControllerBo)> PlcIoSystemUsingNameExtension);
        IEnumerable<IGrouping<long, long>> GetSendClockGroups();
    }
}
