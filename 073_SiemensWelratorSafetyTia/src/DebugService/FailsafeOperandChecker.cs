/*
 * Holds a pair of failsafe addresses, and provides an operand checker that passes modify checks on
 * to the debug know-how. AddressInfo only stores the start and end addresses given to its internal
 * constructor and exposes them read-only. ClassicOperandChecker keeps a debug know-how and a block
 * service, both required non-null. On each CheckFOperandForModify call it hands the block service,
 * the debug entry and the current status to IDebugKnowHow.CheckFOperandForModify and returns that
 * message cell unchanged.
 */
using System;
using Siemens.Automation.CommonExceptions.Basic.Logging;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.OLExternal.CodeInfo;
using Siemens.Welrator.Lang.BlockHandling.OLExternal.ReferenceFinder;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.KnowHow.Structs;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interface.Utilities.ContentIdentifiers;
using Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties;
using Siemens.Welrator.Safety.Tia.KnowHow;
using OperandType = Siemens.Welrator.Lang.Model.Idents.OperandType;

namespace Siemens.Welrator.Safety.Tia.DebugService
{
    /// <summary>
    /// Contains debug addresses of an F-Data Bock, containing real addresses after and service area addresses before gathering
    /// </summary>
    public class AddressInfo
    {
        internal IFailsafeAddress Start { get; }
        internal IFailsafeAddress End { get; }

        /// <summary>
        /// Both addresses are stored as given, with no null check and no check that the start comes
        /// before the end.
        /// </summary>
        internal AddressInfo(IFailsafeAddress start, IFailsafeAddress end)
        {
            Start = start;
            End = end;
        }
    }

    internal class ClassicOperandChecker : IFailsafeOperandChecker
    {
        private readonly IDebugKnowHow m_DebugKnowHow;
        private readonly IBlockService m_BlockService;
        /// <summary>
        /// Throws ArgumentNullException for either argument, so both fields are non-null for the
        /// object's whole lifetime.
        /// </summary>
        internal ClassicOperandChecker(IDebugKnowHow debugKnowHow, IBlockService blockService)
        {
            if (debugKnowHow == null)
                throw new ArgumentNullException(nameof(debugKnowHow));
            if (blockService == null)
                throw new ArgumentNullException(nameof(blockService));

            m_DebugKnowHow = debugKnowHow;
            m_BlockService = blockService;
        }

        /// <summary>
        /// Adds no logic of its own: the block service comes from the constructor, so callers pass
        /// only the entry and the status.
        /// </summary>
        public IMessageCell CheckFOperandForModify(IFailsafeEntry debugEntry, CurrentDebugStatus currentStatus)
        {
            return m_DebugKnowHow.CheckFOperandForModify(m_BlockService, debugEntry, currentStatus);
        }
    }
}
