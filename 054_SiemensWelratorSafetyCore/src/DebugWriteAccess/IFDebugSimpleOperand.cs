/*
 * Declares a disposable helper for a failsafe debug operand. It resolves failsafe addresses for a
 * driver signal type, block description and channel. It turns such addresses into driver
 * simulation global accesses for the given idbNr and operand type, and creates constants for a
 * failsafe entry.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Core.DebugWriteAccess
{
	interface IFDebugSimpleOperand : IDisposable
    {
        List<IFailsafeAddress> GetValOnPermOperandAbsAddresses(FDriverCodSigType signalType, IFailsafeLibBlkDescr blkDescr, int channelNo);
        /// <summary>
        /// Accepts a list of IFailsafeAddress, the type GetValOnPermOperandAbsAddresses returns, so
        /// the two calls can be chained.
        /// </summary>
        List<IGlobalAccess> CreateDriverSimulationValues(List<IFailsafeAddress> addresses,
            int idbNr,
            TypeClass operandType);
        List<IConstant> CreateConstants(IFailsafeEntry entry, TypeClass operandType, IIdentManagerExternal identMgr, TriggerMode triggerMode);
    }
}
