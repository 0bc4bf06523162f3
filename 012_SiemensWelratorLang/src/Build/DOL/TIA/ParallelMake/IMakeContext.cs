using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Notification;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake
{
    /// <summary>
    /// State shared across one parallel make run. CompileHasErrors is settable so each phase can
    /// record failures.
    /// </summary>
    internal interface IMakeContext
    {
        IParallelMakeLogger Logger { get; }

        IParallelMakeSelection Selection { get; }

        BuildParameter BuildParameter { get; }

        ISplSwTarget Target { get; }

        bool CompileHasErrors { get; set; }

        IProgress Progress { get; }
        
        INotifyOnMake NotifyOnMake { get; }
    }

    /// <summary>
    /// Must be called before compile starts; plcInfo is null for a device-independent make.
    /// </summary>
    internal interface IMakeContextInternal
    {
        /// <summary>
        /// Signals the make context that compile is starting. The given PLC info belongs to the controller we are
        /// performing the make on, if it's a device dependent make, and null otherwise.
        /// </summary>
        void OnStartingCompile(VELVOTROInfo plcInfo);
    }
}
