/*
 * Decides, for one address, whether each of its jobs (monitor, modify or force) can run, and if
 * not, which CounterArgument gives the reason. The constructor reads the range, periphery flag and
 * access modifier from the address and stores a precomputed reason per job in
 * m_FitForJobCounterArgument. IsFitFor first applies checks that depend on current state, namely
 * expert mode and online information, and only then falls back to the precomputed reason.
 * CanMonitor, CanModify and CanForce turn that result into yes or no. A result of
 * CounterArgument.Undefined means no reason against the job was found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.FitForJob
{
    internal class IsFitForJobHandling : IIsFitForJobHandling
    {
        /// <summary>
        /// Holds at most one reason per job. A job without an entry passed the static checks, and
        /// IsFitFor reports it as Undefined.
        /// </summary>
        private readonly IDictionary<VatJob, CounterArgument> m_FitForJobCounterArgument =
            new Dictionary<VatJob, CounterArgument>();

        /// <summary>
        /// The jobs this address takes part in. IsFitFor throws for any other job, and the Can
        /// methods return false for it.
        /// </summary>
        private IEnumerable<VatJob> JobTypes
        { get; }

        private IExpertModeProvider ExpertModeProvider
        { get; }

        private IFitForForceOnlineInformation FitForForceOnlineInformation
        { get; }

        /// <summary>
        /// Read once from the address in the constructor, together with Range and
        /// SimpleAccessModifier, so IsFitFor uses these values as they were at construction.
        /// </summary>
        private bool IsPeripheryAccess
        { get; }

        private OperandRange Range
        { get; }

        private SimpleAccessModifier SimpleAccessModifier
        { get; }

        /// <summary>
        /// expertModeProvider is read only by IsFitFor for periphery addresses, and
        /// fitForForceOnlineInformation only for monitor jobs, so neither is checked for null here.
        /// </summary>
        public IsFitForJobHandling(IEnumerable<VatJob> jobTypes, IVarAddressInternal address, IExpertModeProvider expertModeProvider, IFitForForceOnlineInformation fitForForceOnlineInformation)
        {
            if (jobTypes == null)
            {
                throw new ArgumentNullException("jobTypes");
            }
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            JobTypes = jobTypes;
            ExpertModeProvider = expertModeProvider;
            FitForForceOnlineInformation = fitForForceOnlineInformation;

            Range = address.Range;
            IsPeripheryAccess = address.IsPeripheryAccess;
            SimpleAccessModifier = address.SimpleAccessModifier;

            // Must run after Range is set, because GetCounterArgumentForNotBeingInJobFrom reads
            // it.
            UpdateFitForJobStatus(address);
        }

        /// <summary>
        /// For each job, the first matching group decides. The order is: syntax, data type or
        /// unsupported operand type; then an invalid offset; then a DB member without memory; then
        /// the reason reported by the debug data; and, for force only, the AS400 and memory operand
        /// rules. Each job is added at most once, so a duplicate job in JobTypes makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        private void UpdateFitForJobStatus(IVarAddressInternal address)
        {
            TypeClass operandType = address.OperandType;
            string operandAddress = address.Line.OperandAddress;
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage simaticStorage = address.Operand;
            // These address properties do not depend on the job, so they are read once before the
            // loop.
            bool isMemberWithoutMemoryInDB = VatUtilities.IsMemberWithoutMemoryInDB(address.Ident);
            bool isProcessImageInputOnAs400 = address.IsProcessImageInputOnAs400;
            bool isProcessImageOutputOnAs400 = address.IsProcessImageOutputOnAs400;
            bool isMemoryOperandOnAs400 = address.IsMemoryOperandOnAs400;
            bool isMemoryOperand = address.IsMemoryOperand;

            foreach (VatJob vatJobType in JobTypes)
            {
                // The operand type test applies only when a storage was resolved. A null storage
                // is judged by the syntax and data type checks alone.
                if (VatValidator.IsSyntaxErrorOperand(operandAddress, simaticStorage) ||
                    VatValidator.IsDataTypeErrorOperand(simaticStorage) ||
                 (simaticStorage != null && !VatValidator.IsOperandTypeSupported(operandType)))
                {
                    switch (vatJobType)
                    {
                        case VatJob.Monitor:
                            m_FitForJobCounterArgument.Add(VatJob.Monitor, CounterArgument.OperandNotFound);
                            break;
                        case VatJob.Modify:
                            m_FitForJobCounterArgument.Add(VatJob.Modify, CounterArgument.IllegalOperand);
                            break;
                        case VatJob.Force:
                            m_FitForJobCounterArgument.Add(VatJob.Force, CounterArgument.OperandIllegalOrNotFound);
                            break;
                    }
                }
                else if (VatValidator.IsOperandOffsetInvalid(simaticStorage))
                {
                    // Force has no case here, so with an invalid offset a force job gets no entry
                    // and its static result is Undefined.
                    switch (vatJobType)
                    {
                        case VatJob.Monitor:
                            m_FitForJobCounterArgument.Add(VatJob.Monitor, CounterArgument.IllegalOffsetSelectedByUIOp);
                            break;
                        case VatJob.Modify:
                            m_FitForJobCounterArgument.Add(VatJob.Modify, CounterArgument.IllegalOffset);
                            break;
                    }
                }
                else if (isMemberWithoutMemoryInDB)
                {
                    // Force has no case here either, so a member without memory in the DB does not
                    // block forcing statically.
                    switch (vatJobType)
                    {
                        case VatJob.Monitor:
                            m_FitForJobCounterArgument.Add(vatJobType, CounterArgument.IsMemberWithoutMemoryInDB);
                            break;
                        case VatJob.Modify:
                            m_FitForJobCounterArgument.Add(vatJobType, CounterArgument.CannotWriteMemberWithoutMemoryInDB);
                            break;
                    }
                }
                else
                {
                    // Reached only when the operand passed all checks above. The debug data then
                    // says whether the job is allowed.
                    CounterArgument counterArgument = GetCounterArgumentForNotBeingInJobFrom(address.DebugDataAddress, vatJobType);
                    if (counterArgument != CounterArgument.Undefined)
                    {
                        m_FitForJobCounterArgument.Add(vatJobType, counterArgument);
                    }
                    else if (vatJobType == VatJob.Force)
                    {
                        // Example: a process image input on AS400 records CannotForceAs400Process
                        // and stops there. A memory operand that matches none of the AS400 cases
                        // gets CannotForceMemory.
                        if (isProcessImageInputOnAs400)
                        {
                            m_FitForJobCounterArgument.Add(vatJobType, CounterArgument.CannotForceAs400Process);
                        }
                        else if (isProcessImageOutputOnAs400)
                        {
                            m_FitForJobCounterArgument.Add(vatJobType, CounterArgument.CannotForceAs400ProcessPo);
                        }
                        else if (isMemoryOperandOnAs400)
                        {
                            m_FitForJobCounterArgument.Add(vatJobType, CounterArgument.CannotForceAs400Memory);
                        }
                        else if (isMemoryOperand)
                        {
                            m_FitForJobCounterArgument.Add(vatJobType, CounterArgument.CannotForceMemory);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Narrows the information about being not in job down to information containing the actual reason for that.
        /// </summary>
        /// <param name="debugDataAddress"></param>
        /// <param name="jobType"></param>
        /// <returns></returns>
        private CounterArgument GetCounterArgumentForNotBeingInJobFrom(IDebugDataAddress debugDataAddress, VatJob jobType)
        {
            // Without debug data, or when IsFitForJob returns no message, the job counts as fit
            // and Undefined is returned.
            if (debugDataAddress == null)
            {
                return CounterArgument.Undefined;
            }

            // The VAT job is translated into the debug job type before the address is asked.
            IMessageCell message = debugDataAddress.IsFitForJob(VarJobBase.GetDebugJobType(jobType));

            if (message == null)
            {
                return CounterArgument.Undefined;
            }

            // The message id alone chooses the reason, except in the two cases below that also
            // look at Range or jobType. For example, a monitor job that receives BL_CANNOT_FORCE
            // still yields CannotForce.
            switch (message.Id.MessageId)
            {
                case "BL_PLC_LIMIT":
                    return CounterArgument.PlcLimitViolation;
                case "BL_CANNOT_MONITOR_RANGE":
                    return CounterArgument.CannotMonitorRange;
                case "BL_CANNOT_MONITOR_BLOCK":
                    return CounterArgument.CannotMonitorBlock;
                case "BL_CANNOT_MONITOR_PO":
                    return CounterArgument.CannotMonitorProcessOutput;
                case "BL_CANNOT_MODIFY_RANGE":
                    return CounterArgument.CannotModifyRange;
                case "BL_CANNOT_MODIFY_BLOCK":
                    return CounterArgument.CannotModifyBlock;
                case "BL_CANNOT_MODIFY_PI":
                    return CounterArgument.CannotModifyProcessInput;
                case "BL_CANNOT_FORCE":
                    return CounterArgument.CannotForce;
                case "BL_CANNOT_FORCE_RANGE":
                    // Refined by the operand range: a timer gives CannotForceTimer, a counter
                    // gives CannotForceCounter, and any other range gives CannotForceRange.
                    switch (Range)
                    {
                        case OperandRange.Timer:
                            return CounterArgument.CannotForceTimer;
                        case OperandRange.Counter:
                            return CounterArgument.CannotForceCounter;
                        default:
                            return CounterArgument.CannotForceRange;
                    }
                case "BL_PLC300_CANNOT_FORCE_PI":
                    return CounterArgument.CannotForceProcessInput;
                case "BL_PLC300_CANNOT_FORCE_PO":
                    return CounterArgument.CannotForceProcessOutput;
                case "BL_PLC300_CANNOT_FORCE_M":
                    return CounterArgument.CannotForceMemory;
                case "S7FDO_WARN_MODIFYING_NOT_ALLOWED":
                    return CounterArgument.SafetyModifyNotAllowed;
                case "S7FDO_WARN_FORCE_NOT_ALLOWED":
                    return CounterArgument.SafetyForceNotAllowed;
                case "S7FDO_WARN_FAILSAFE_NOT_INSTALLED":
                    return CounterArgument.SafetyForceNotInstalled;
                case "S7FDO_ERR_DONT_MATCH_CHANNEL_STRUCT":
                    // Modify gets the modify reason, while monitor and force both get
                    // SafetyForceNotAllowed.
                    return (jobType == VatJob.Modify)
                               ? CounterArgument.SafetyModifyNotAllowed
                               : CounterArgument.SafetyForceNotAllowed;
                default:
                    // An unknown message id still blocks the job with a generic reason:
                    // CannotMonitorRange for monitor, CannotModifyRange for modify, and
                    // CannotForce for force or any other job.
                    if (jobType == VatJob.Monitor)
                    {
                        return CounterArgument.CannotMonitorRange;
                    }
                    return jobType == VatJob.Modify ? CounterArgument.CannotModifyRange : CounterArgument.CannotForce;
            }
        }

        /// <summary>
        /// Throws ArgumentException for a job not in JobTypes. Otherwise the state-dependent checks
        /// run on every call, in fixed order, with the first match winning, and they override the
        /// precomputed reason.
        /// </summary>
        public CounterArgument IsFitFor(VatJob jobType)
        {
            if (!JobTypes.Contains(jobType))
            {
                throw new ArgumentException("Unknown VatJob " + jobType.ToString(), "jobType");
            }

            // Monitoring an input peripheral address needs expert mode. ExpertModeProvider is
            // dereferenced only when IsPeripheryAccess is true.
            if (IsPeripheryAccess && !ExpertModeProvider.IsExpertModeActive && (VatJob.Monitor == jobType) && 
                ((Range == OperandRange.InputPeripheral) || (Range == OperandRange.InputPeripheralArea)))
            {
                return CounterArgument.CannotExecutePaMonitoringInNoneExpertMode;
            }

            // The same rule for modify: writing an output peripheral address needs expert mode.
            if (IsPeripheryAccess && !ExpertModeProvider.IsExpertModeActive && (VatJob.Modify == jobType) &&
                ((Range == OperandRange.OutputPeripheral) || (Range == OperandRange.OutputPeripheralArea)))
            {
                return CounterArgument.CannotExecutePaModificationInNoneExpertMode;
            }

            // Blocks monitoring only when all of these hold: an offline/online mismatch, an
            // offline PLC300 connected to an online PLC400, an active force job, the output
            // peripheral range and bit access.
            if (jobType == VatJob.Monitor && FitForForceOnlineInformation.OfflineOnlineMismatch
                && FitForForceOnlineInformation.IsOfflinePlc300ConnectedToPlc400Online
                && FitForForceOnlineInformation.IsInForceJob
                && Range == OperandRange.OutputPeripheral
                && SimpleAccessModifier == SimpleAccessModifier.Bit)
            {
                return CounterArgument.CannotMonitorOfflineOnlineMismatchPlc300Plc400;
            }

            // Falls back to the reason stored by UpdateFitForJobStatus, or Undefined if none was
            // stored.
            if (m_FitForJobCounterArgument.TryGetValue(jobType, out CounterArgument counterArgument))
            {
                return counterArgument;
            }

            return CounterArgument.Undefined;
        }

        /// <summary>
        /// Checks JobTypes first, so an unknown job returns false instead of letting IsFitFor
        /// throw.
        /// </summary>
        public bool CanMonitor()
        {
            if (!JobTypes.Contains(VatJob.Monitor))
            {
                return false;
            }

            var vatJobMonitorResult = IsFitFor(VatJob.Monitor);

            // Only these reasons block monitoring. Others, such as CannotMonitorProcessOutput or a
            // safety reason, leave CanMonitor true.
            if (vatJobMonitorResult == CounterArgument.PlcLimitViolation ||
                vatJobMonitorResult == CounterArgument.CannotMonitorOfflineOnlineMismatchPlc300Plc400 ||
                vatJobMonitorResult == CounterArgument.IsMemberWithoutMemoryInDB ||
                vatJobMonitorResult == CounterArgument.IllegalOffsetSelectedByUIOp ||
                vatJobMonitorResult == CounterArgument.CannotMonitorBlock ||
                vatJobMonitorResult == CounterArgument.CannotMonitorRange ||
                vatJobMonitorResult == CounterArgument.CannotExecutePaMonitoringInNoneExpertMode ||
                vatJobMonitorResult == CounterArgument.OperandNotFound)
            {
                return false;
            }

            return true;
        }

        public bool CanModify()
        {
            if (!JobTypes.Contains(VatJob.Modify))
            {
                return false;
            }

            var vatJobModifyResult = IsFitFor(VatJob.Modify);

            // SafetyForceNotInstalled blocks modifying too, while SafetyForceNotAllowed and
            // CannotForceMemory do not.
            if (vatJobModifyResult == CounterArgument.PlcLimitViolation ||
                vatJobModifyResult == CounterArgument.CannotModifyProcessInput ||
                vatJobModifyResult == CounterArgument.IllegalOperand ||
                vatJobModifyResult == CounterArgument.CannotWriteMemberWithoutMemoryInDB ||
                vatJobModifyResult == CounterArgument.CannotModifyBlock ||
                vatJobModifyResult == CounterArgument.CannotModifyRange ||
                vatJobModifyResult == CounterArgument.IllegalOffset ||
                vatJobModifyResult == CounterArgument.CannotExecutePaModificationInNoneExpertMode ||
                vatJobModifyResult == CounterArgument.SafetyModifyNotAllowed ||
                vatJobModifyResult == CounterArgument.SafetyForceNotInstalled)
            {
                return false;
            }

            return true;
        }

        public bool CanForce()
        {
            if (!JobTypes.Contains(VatJob.Force))
            {
                return false;
            }

            var vatJobForceResult = IsFitFor(VatJob.Force);

            // Compares the underlying enum values, so every CounterArgument declared from
            // OperandIllegalOrNotFound to SafetyForceNotInstalled, both included, blocks forcing.
            // The result depends on the declaration order of CounterArgument, and a member
            // inserted inside that span changes it.
            if (vatJobForceResult >= CounterArgument.OperandIllegalOrNotFound &&
                vatJobForceResult <= CounterArgument.SafetyForceNotInstalled)
            {
                return false;
            }

            return true;
        }
    }
}
