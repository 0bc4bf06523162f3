/*
 * Extends IVatDevice with an operating state, a settable force-job flag, a connecting check and
 * table queries; GetModifyingTables also returns failsafe operand tables through an out parameter.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.VatService;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.Device
{
    internal interface IVatDeviceInternal : IVatDevice
    {
        IVatDeviceOperatingState CurrentOperatingState { get; }

        bool IsAlreadyReCreatingForceJob { get; set; }

        IList<IVarTable> GetModifyingTables(out IList<IVarTable> modifyFailsafeOperandTables);

        IList<IVarTable> GetPeripheryOutputTables();

        bool IsConnecting();
    }
}
