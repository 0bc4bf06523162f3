/*
 * Represents a basic block in a linked chain. It carries the B-signature state at its beginning
 * and its own state at its end, plus per-block propagation, call, user-variable and tracer states.
 * One public constructor appends the block after a parent: it sets the parent's Follower to this
 * block and starts from the parent's end state. The other starts from an explicit state and has no
 * ancestor. Ancestor and Follower throw when absent, so callers check HasAncestor or HasFollower
 * first.
 */
using System;
using System.Diagnostics;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Core.Util.IdentManager;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BasicBlock
{
    [DebuggerDisplay("{Id}")]
    internal class CommonBasicBlock : IBasicBlock
    {
        private readonly IBasicBlock m_Parent;
        private IBasicBlock m_Follower;

        /// <summary>
        /// Shared by both public constructors through this(...), so the null checks and assignments
        /// run before the constructor-specific linking.
        /// </summary>
        private CommonBasicBlock(IBSignatureState ownBSignatureState, string id, IPropagationState propagationState, IBasicBlockCallState callState,
                                IUserVariableState userVariableState, ITracerState tracerState)
        {
            if (ownBSignatureState == null) { throw new ArgumentNullException("ownBSignatureState"); }
            if (propagationState == null) { throw new ArgumentNullException("propagationState"); }
            if (callState == null) { throw new ArgumentNullException("callState"); }
            if (userVariableState == null) { throw new ArgumentNullException("userVariableState"); }
            if (tracerState == null) { throw new ArgumentNullException("tracerState"); }
            // The block's own state is its end state. Assignments made inside the block go here.
            AtEnd = ownBSignatureState;
            Id = id;
            PropagationState = propagationState;
            CallState = callState;
            UserVariableState = userVariableState;
            TracerState = tracerState;
        }

        public CommonBasicBlock(IBasicBlock parent, IBSignatureState ownBSignatureState, string id, IPropagationState propagationState,
                                IBasicBlockCallState callState, IUserVariableState userVariableState, ITracerState tracerState)
            : this(ownBSignatureState, id, propagationState, callState, userVariableState, tracerState)
        {
            if (parent == null) { throw new ArgumentNullException("parent"); }
            m_Parent = parent;
            // Overwrites any follower the parent already had, so a parent links to at most one
            // follower.
            m_Parent.Follower = this;
            // This is the same object as the parent's end state, so later changes to that state
            // are visible from this block's beginning.
            AtBeginning = m_Parent.AtEnd;
        }

        public CommonBasicBlock(IBSignatureState bSignatureStateAtBeginning, IBSignatureState ownBSignatureState, string id, IPropagationState propagationState,
                                IBasicBlockCallState callState, IUserVariableState userVariableState, ITracerState tracerState)
            : this(ownBSignatureState, id, propagationState, callState, userVariableState, tracerState)
        {
            if (bSignatureStateAtBeginning == null) { throw new ArgumentNullException("bSignatureStateAtBeginning"); }
            // No parent is stored, so HasAncestor is false for a block built this way.
            AtBeginning = bSignatureStateAtBeginning;
        }

        public IBasicBlock Ancestor
        {
            get
            {
                if (!HasAncestor)
                {
                    throw new InvalidOperationException("BasicBlock does not have a ancestor. Call HasAncestor before!");
                }
                return m_Parent;
            }
        }

        public bool HasAncestor { get { return m_Parent != null; } }

        public IBasicBlock Follower
        {
            get
            {
                if (!HasFollower)
                {
                    throw new InvalidOperationException("BasicBlock does not have a follower. Call HasFollower before!");
                }
                return m_Follower;
            }
            // The setter accepts null, which makes HasFollower false again.
            set { m_Follower = value; }
        }

        public bool HasFollower { get { return m_Follower != null; } }

        public IBSignatureState AtBeginning { get; private set; }
        public IBSignatureState AtEnd { get; private set; }

        public string Id { get; private set; }
        public ITracerState TracerState { get; private set; }
        public IPropagationState PropagationState { get; private set; }
        public IUserVariableState UserVariableState { get; private set; }
        public IBasicBlockCallState CallState { get; private set; }
    }
}
