/*
 * Bundles the online state a regeneration works on. It holds the CPU, the online service and the
 * program info that CreateOnlineRegenerationData takes. It also holds collections of runtime
 * groups, F blocks, per-block regeneration data and online library blocks, a uint-keyed block
 * dictionary, the password and the FIO status block data.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Security;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface IOnlineRegenerationData
    {
        IFCpu FCpu { get; }
        IFailsafeOnlineService FailsafeOnlineService { get; }
        IFailsafeProgramInfo OnlineFProgramInfo { get; }
        IEnumerable<IFailsafeRuntimeGroup> OnlineRuntimegroups { get; }
        IEnumerable<IFBlock> AllFBlocks { get; }
        IEnumerable<IOnlineRegenerationBlockData> OnlineRegenerationBlockData { get; }
        IEnumerable<IFOnlineBlock> AllFOnlineLibraryBlocks { get; }
        IDictionary<uint, IFBlock> BlockRidDictionary { get; }
        IPassword Password { get; }
        IOnlineFioStatusBlockRegenerationData OnlineFioStatusBlockRegenerationData { get; }
    }
}
