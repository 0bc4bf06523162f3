using RegisterMask = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.RegisterMask;
using TriggerAccess = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerAccess;
using TriggerMode = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerMode;
using TriggerEvent = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerEvent;
namespace Siemens.Welrator.PlcLanguages.TisServer {
    using System;

    /// <summary>
    /// Interface to the TiS Server break job object.
    /// Corresponds to the TiS_CBreakData c++ class.
    /// </summary>
    public interface ITisBreakJob : IDisposable, ITisJob {

        /// <summary>
        /// Sets the code address.
        /// </summary>
        /// <param name="triggerMode">The trigger mode.</param>
        /// <param name="triggerEvent">The trigger event.</param>
        /// <param name="codeAddress">The code address.</param>
        /// <param name="registerMask">The register mask.</param>
        TisResult SetCodeAddress(TriggerMode triggerMode, TriggerEvent triggerEvent, ITisCodeAddress codeAddress, RegisterMask registerMask);

        /// <summary>
        /// Sets the data address.
        /// </summary>
        /// <param name="triggerMode">The trigger mode.</param>
        /// <param name="triggerAccess">The trigger access.</param>
        /// <param name="dataAddress">The data address.</param>
        /// <param name="registerMask">The register mask.</param>
        TisResult SetDataAddress(TriggerMode triggerMode, TriggerAccess triggerAccess, ITisDataAddress dataAddress, RegisterMask registerMask);

        /// <summary>
        /// Appends the value.
        /// </summary>
        /// <param name="dataAddress">The data address.</param>
        /// <param name="val">The val.</param>
        TisResult AppendValue(ITisDataAddress dataAddress, out ITisValue val);
    }
}
