/*
 * Factory and helpers for the failsafe debug service. The factory builds per-CPU objects (write
 * access, debug service, cache, operand checker) plus utilities and failsafe addresses, and the
 * cache resolves online module data from an operand or an address.
 */
using System;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Tia.DebugService
{
    internal interface IFDebugUtilities
    {
        IMessageCell LogWarningIfLifelistOrCardreaderConnection(bool showMessageBox);
        /// <summary>
        /// serviceId is optional and falls back to a fixed default when not passed.
        /// </summary>
        IMessageCell LogMessageCellFromMessageId(string messageId, string[] cellParams, bool showMessage, string serviceId = "FeedbackFDebugService");
    }

	internal interface IFailsafeDebugBlFactory
	{
		IFDebugUtilities CreateFDebugUtilities();
		IFailsafeDebugWriteAccessProxy CreateWriteAccess(ICoreObject cpu);
		IDebugFailsafeService CreateFailsafeDebugServiceFor(ICoreObject cpu);
		IFailsafeDebugCache CreateFailsafeDebugCache(ICoreObject cpu);
		/// <summary>
		/// Builds an address from an operand range, a byte address and a bit address.
		/// </summary>
		IFailsafeAddress CreateFailsafeAddress(OperandRange range, int byteAddr, int bitAddr);
		IFailsafeOperandChecker CreateFOperandChecker(ICoreObject cpu);
    }

    internal interface IFailsafeDebugCache : IDisposable
    {
        /// <summary>
        /// Two routes to the same kind of module data: from a simple access operand or from a
        /// failsafe address.
        /// </summary>
        IFailsafeModuledataInfo GetOnlineModuleInfoByAddress(ISimpleAccess operand);
        IFailsafeModuledataInfo GetOnlineModuleInfoByAddress(IFailsafeAddress failsafeAddress);
        ICoreObject OnlineTarget { get; }
    }
}
