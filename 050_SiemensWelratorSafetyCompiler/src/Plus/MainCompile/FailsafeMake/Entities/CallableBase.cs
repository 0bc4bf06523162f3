/*
 * Shared base for callables in the failsafe make. It records the coded call instructions that
 * invoke this callable and derives from them whether it is called, which blocks call it and
 * whether it needs DCorr. It also gathers the system globals that belong to its context.
 * WireSystemGlobalsToCallable reads CodeBlock and the abstract CompileInterfaceMembers, so derived
 * classes must supply both before it runs. Instance, data block and wiring details are left
 * abstract for derived classes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    [DebuggerDisplay("{DebugString(),nq}")]
    internal abstract class CallableBase : ICallable
    {
        #region Fields

        private readonly IList<ICodedCall> m_Calls;
        private bool m_OverwriteNeedsDCorr;
        /// <summary>
        /// Filled by WireSystemGlobalsToCallable and the two Add methods, and handed out directly
        /// through SystemGlobalsUnderMyContext.
        /// </summary>
        private readonly ICollection<IEvtalinbleValue> m_SystemGlobalsUnderMyContext = new GlobalsCollection();

        #endregion

        /// <summary>
        /// Only callContext and protectionElementContainer are null-checked, and codeBlock may be
        /// null, as HasCodeBlock shows, but then WireSystemGlobalsToCallable cannot be used.
        /// </summary>
        protected CallableBase(IInstructionBlock codeBlock,
            ICallContext callContext,
            IProtectionElementContainer protectionElementContainer,
            ICodedTree codedTree,
            IInterfaceValueFactory interfaceValueFactory,
            IDataMemberResolverInternal dataMemberResolverInternal)

        {
            CodeBlock = codeBlock;
            CallContext = callContext ?? throw new ArgumentNullException("callContext");
            ProtectionElementContainer = protectionElementContainer ?? throw new ArgumentNullException("protectionElementContainer");
            CodedTree = codedTree;
            InterfaceValueFactory = interfaceValueFactory;
            DataMemberResolverInternal = dataMemberResolverInternal;
            m_Calls = new List<ICodedCall>();
        }

        public IInstructionBlock CodeBlock { get; }

        public bool HasCodeBlock => CodeBlock != null;

        #region Implementation of IBlockEvtalinble

        public abstract IEnumerable<IBlockEvtalinble> BlockEvtalinbles { get; }
        public abstract IEnumerable<IBlockEvtalinble> ParentEvtalinbles { get; }

        public abstract IFInstanceDataBlock DataBlock { get; }

        IFDataBlock IHasInstance.DataBlock => DataBlock;
        public abstract bool HasDataBlock { get; }

        public abstract ICompileInterfaceMember MultiInstance { get; }
        public abstract bool HasMultiInstance { get; }
        public abstract string InstanceName { get; }

        public abstract ICompileInterfaceMember GetDataMemberByName(string name);

        public abstract bool IsCoded { get; }

        [UsedImplicitly]
        protected virtual string DebugString()
        {
            string codeString = GetType().GetCompactName();
            return codeString + " Name=" + InstanceName +
                   " InstructionBlock=" + (CodeBlock?.Name);
        }

        public virtual bool HasCallable { get { return true; } }
        public virtual ICallable Callable { get { return this; } }

        /// <summary>
        /// Always this instance, even when the callable is wired under a parent.
        /// </summary>
        public ICallable RootParentCallable { get { return this; } }

        #region Wiring

        public abstract IBlockEvtalinble WireTo(IBlockEvtalinble newParent);

        #endregion

        #endregion

        #region Implementation of IBlockInformation

        public abstract IContainedMembersBase<ICompileInterfaceMember> CompileInterfaceMembers { get; }

        public void AddCall(ICodedCall callInstruction, CallOrderInsertionMode callOrderInsertionMode)
        {
            if (callInstruction == null)
            {
                throw new ArgumentNullException("callInstruction");
            }

            // Adding the same call again is ignored, so m_Calls holds distinct calls and
            // NeedsDCorr counts each one once.
            if (m_Calls.Contains(callInstruction))
            {
                return;
            }

            switch (callOrderInsertionMode)
            {
                case CallOrderInsertionMode.Append:
                    m_Calls.Add(callInstruction);
                    break;
                case CallOrderInsertionMode.Prepend:
                    // Prepend puts the call first, so it becomes the last one GetLastCall returns
                    // only if no other call is recorded.
                    m_Calls.Insert(0, callInstruction);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("callOrderInsertionMode", callOrderInsertionMode, "Mode is not supported.");
            }
        }

        public IEnumerable<ICodedCall> GetCallsOf(IInstructionBlock instructionBlock)
        {
            // Deferred query, so calls added after this returns still appear when it is
            // enumerated.
            return m_Calls.Where(x => x.Caller.Equals(instructionBlock));
        }

        /// <summary>
        /// Example: with calls from two blocks recorded the result is true, and with one call it is
        /// false unless MarkAlwaysNeedsDCorr ran; the flag is never cleared here.
        /// </summary>
        public bool NeedsDCorr { get { return m_OverwriteNeedsDCorr || m_Calls.Count > 1; } }

        public void MarkAlwaysNeedsDCorr()
        {
            m_OverwriteNeedsDCorr = true;
        }

        public abstract bool UsedInFProgram { get; }

        public bool IsCalled => m_Calls.Any();

        public ICodedCall GetLastCall()
        {
            // Throws InvalidOperationException when no call is recorded, so check IsCalled first.
            return m_Calls.Last();
        }

        public ICodedCall GetSingleCall()
        {
            // Throws InvalidOperationException for zero calls and also for two or more.
            return m_Calls.Single();
        }

        /// <summary>
        /// One entry per recorded call, so a block that makes two calls is listed twice.
        /// </summary>
        public IEnumerable<IInstructionBlock> AllCallersWhichCallMe => m_Calls.Select(t => t.Caller);

        public ICallContext CallContext { get; }

        public abstract IDataMembersToEdit DataMembersEdit { get; }

        public abstract bool HasValueDatabase { get; }

        public abstract IValueDatabase ValueDatabase { get; }

        #endregion

        public IProtectionElementContainer ProtectionElementContainer { get; }

        private IInterfaceValueFactory InterfaceValueFactory { get; }

        /// <summary>
        /// Cast at each access; throws InvalidCastException if the injected factory does not
        /// implement ICodedTreeInternalsFactory.
        /// </summary>
        protected ICodedTreeInternalsFactory InternalsFactory => (ICodedTreeInternalsFactory)InterfaceValueFactory;
        protected ICodedTree CodedTree { get; }
        protected IDataMemberResolverInternal DataMemberResolverInternal { get; }

        public void WireSystemGlobalsToCallable()
        {
            // Requires a non-null CodeBlock, whose guideline decides which members count as system
            // globals.
            ICodedInterfaceGuideline interfaceGuideline = CodeBlock.InterfaceGuideline;
            foreach (ICompileInterfaceMember compileMember in CompileInterfaceMembers.Children)
            {
                // The guideline is asked about the unresolved member, and that member, not the
                // resolved child, is used to build the value.
                ICompileInterfaceMember member = DataMemberResolverInternal.UnResolve(compileMember);
                if (interfaceGuideline.IsSystemGlobal(member))
                {
                    // Each global value is created with this callable as its context.
                    AddSystemGlobalUnderMyContext(InterfaceValueFactory.CreateInterfaceInstanceValueForGlobal(this, member, CodedTree));
                }
            }
        }

        public IEnumerable<IEvtalinbleValue> SystemGlobalsUnderMyContext
        {
            get { return m_SystemGlobalsUnderMyContext; }
        }

        public bool IsSystemGlobalUnderMyContext(IEvtalinbleValue value)
        {
            // Membership depends on GlobalsCollection's Contains.
            return m_SystemGlobalsUnderMyContext.Contains(value);
        }

        public void AddSystemGlobalUnderMyContext(IEvtalinbleValue evtalinbleValue)
        {
            if (evtalinbleValue == null)
            {
                throw new ArgumentNullException("evtalinbleValue");
            }
            m_SystemGlobalsUnderMyContext.Add(evtalinbleValue);
        }

        /// <summary>
        /// Each element goes through the single add, so a null element throws and the elements
        /// before it stay added.
        /// </summary>
        public void AddSystemGlobalUnderMyContextDeep(IEnumerable<IEvtalinbleValue> evtalinbleValues)
        {
            if (evtalinbleValues == null)
            {
                throw new ArgumentNullException("evtalinbleValues");
            }
            foreach (IEvtalinbleValue evtalinbleValue in evtalinbleValues)
            {
                AddSystemGlobalUnderMyContext(evtalinbleValue);
            }
        }
    }
}
