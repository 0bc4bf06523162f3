/*
 * Holds the mutable state used while a global data tree is built for one instruction block: the
 * active group and every group made active so far, call, correction block and macro id counters,
 * and the set of outputs already written. The constructor takes the block, the cover flag from the
 * extension and the plain-is-function flag, builds the local access record and its usage table
 * through the factory, and pre-counts the calls to each coded callable. GetNextLocalCallNumberOf
 * counts down from that pre-count for each callable, while the other counters count up from zero.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    /// <summary>
    /// State of a global data tree construction.
    /// </summary>
    class GlobalDataContextState : IGlobalDataContextState
    {
        public GlobalDataContextState(IInstructionBlock block, ICodedProtectionBlockExtension codedProtectionBlockExtension, IGlobalTreeFactory globalTreeFactory)
        {
            if (codedProtectionBlockExtension == null) throw new ArgumentNullException(nameof(codedProtectionBlockExtension));
            if (globalTreeFactory == null) throw new ArgumentNullException(nameof(globalTreeFactory));

            Block = block;
            IsCover = codedProtectionBlockExtension.IsCover;
            LocalAccessRecord = globalTreeFactory.CreateGlobalContextLocalAccessRecord();
            // The usage table is built over LocalAccessRecord, so the record must be created
            // first.
            AccessUsage = globalTreeFactory.CreateAccessRecordUsageTable(LocalAccessRecord);

            m_CallNumbers = new Dictionary<ICallable, uint>();

            IEnumerable<ICallable> callTargets = block.Calls.Where(t => t.HasCallable).Select(t => t.Callable).Where(t => t.IsCoded); // only coded callables are relevant for call numbers
            foreach (var callTarget in callTargets)
            {
                uint countCallTarget;
                if (m_CallNumbers.TryGetValue(callTarget, out countCallTarget))
                {
                    countCallTarget++;
                }
                // A missing key yields 0 and is stored as 0, and each later call adds one, so the
                // value ends as calls minus one; three calls to one callable store 0, 1, then 2.
                m_CallNumbers[callTarget] = countCallTarget;
            }

            PlainIsFunction = block.IsPlainBlockAFunction;
        }

        public void SetNewGroupActive(IGlobalContextGroup globalContextGroup)
        {
            if (globalContextGroup == null) throw new ArgumentNullException(nameof(globalContextGroup));

            Group = globalContextGroup;
            // The list keeps every activation in order, so a group activated twice appears twice.
            m_GlobalContextGroups.Add(Group);
        }

        public IGlobalContextGroup Group { get; private set; }

        readonly List<IGlobalContextGroup> m_GlobalContextGroups = new List<IGlobalContextGroup>();
        public IEnumerable<IGlobalContextGroup> GlobalContextGroups => m_GlobalContextGroups.AsReadOnly();

        readonly Dictionary<ICallable, uint> m_CallNumbers;
        public uint GetNextLocalCallNumberOf(IGenericInstruction genericInstruction)
        {
            if (genericInstruction == null) throw new ArgumentNullException(nameof(genericInstruction));

            // Only coded callables were counted in the constructor, so a callable not counted
            // there makes the dictionary lookup throw KeyNotFoundException.
            ICallable callable = genericInstruction.CallParameter.Value.Callable;
            // Post-decrement returns the stored value before lowering it; with a pre-count of 2,
            // successive calls return 2, 1, then 0.
            return m_CallNumbers[callable]--;
        }

        uint m_CallNumber;
        public uint GetNextCallNumber()
        {
            // Starts at 0 and hands out each number once, in request order.
            return m_CallNumber++;
        }

        uint m_CorrectionBlockNumber;
        public uint GetNextCorrectionBlockNumber()
        {
            return m_CorrectionBlockNumber++;
        }


        public IInstructionBlock Block { get; }

        /// <summary>
        /// Membership uses ValueEqualityComparer.InterfaceValueWithoutType rather than reference
        /// equality, so two distinct instances the comparer deems equal count as one written
        /// output.
        /// </summary>
        readonly HashSet<IInterfaceValue> m_WrittenOutputs = new HashSet<IInterfaceValue>(ValueEqualityComparer.InterfaceValueWithoutType);
        public void FlagOutputAsWritten(IInterfaceValue interfaceValue)
        {
            if (interfaceValue == null) throw new ArgumentNullException(nameof(interfaceValue));
            // Only interface values of type Output may be flagged; any other type throws
            // ArgumentOutOfRangeException.
            if (interfaceValue.ValueType != InterfaceValueType.Output) throw new ArgumentOutOfRangeException(nameof(interfaceValue));

            m_WrittenOutputs.Add(interfaceValue);
        }

        public bool OutputIsAlreadyWritten(IInterfaceValue interfaceValue)
        {
            if (interfaceValue == null) throw new ArgumentNullException(nameof(interfaceValue));
            if (interfaceValue.ValueType != InterfaceValueType.Output) throw new ArgumentOutOfRangeException(nameof(interfaceValue));

            return m_WrittenOutputs.Contains(interfaceValue);
        }

        public bool IsCover { get; }

        public IGlobalContextLocalAccessRecord LocalAccessRecord { get; }

        public IAccessRecordUsageTable AccessUsage { get; }

        /// <summary>
        /// False until SetNewGroupActive has been called, since Group starts as null.
        /// </summary>
        public bool IsInLoopEndCorrectionBlock => Group != null && Group.GlobalContextGroupType == GlobalContextGroupType.LoopCorrection;

        public bool IsInJumpLabelCorrectionBlock => Group != null && Group.GlobalContextGroupType == GlobalContextGroupType.CalleeJumpLabel;

        readonly Dictionary<IMacroInstruction, long> m_MacroIds = new Dictionary<IMacroInstruction, long>();
        long m_MacroIdCounter;
        public long GetMacroIdFor(IMacroInstruction macro)
        {
            if (macro == null) throw new ArgumentNullException(nameof(macro));

            long macroId;
            // The first request for a macro assigns the next counter value, starting at 0; later
            // requests for the same macro return that stored id.
            if (!m_MacroIds.TryGetValue(macro, out macroId))
            {
                macroId = m_MacroIdCounter++;
                m_MacroIds.Add(macro, macroId);
            }
            return macroId;
        }

        public IGenericInstruction CurrentCall { get; set; }

        public bool PlainIsFunction { get; }
    }
}
