/*
 * Represents the target of a block call as an interface value whose ValueType is always Call. One
 * constructor takes a block object and builds the qualifier either from its multi-instance member
 * or from its data block. The other takes a called instruction block directly and leaves
 * BlockEvtalinble null. The value acts as a single elementary leaf: every member enumeration
 * yields only itself, and it has no data member, no user pin and no operand type. Callers must
 * check HasCallable before Callable and HasDataMember before CompileIntefaceMember, because those
 * getters throw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    [DebuggerDisplay("Value:{Siemens.Welrator.Safety.Common.Qualifiers." + nameof(QualifierIdentifier) + "." + nameof(QualifierIdentifier.DebugConvertDisplay) + "(this)}")]
    internal class CallValue : ICallValue
    {
        /// <summary>
        /// Set once in a constructor; Qualifier yields exactly this identifier.
        /// </summary>
        private readonly IQualifierIdentifier m_QualifierIdentifier;

        public CallValue(IBlockEvtalinble blockEvtalinble, IQualifierIdentifierFactory qualifierIdentifierFactory)
        {
            BlockEvtalinble = blockEvtalinble;
            // With a multi-instance, the qualifier comes from the multi-instance member. Otherwise
            // it comes from the data block, which requires the factory to implement
            // IUserInterfaceQualifierIdentifierFactory and the data block to be an
            // IOfflineBlockBase, or the casts throw InvalidCastException.
            if (BlockEvtalinble.HasMultiInstance)
            {
                IInterfaceMember multiInstance = (IInterfaceMember)BlockEvtalinble.MultiInstance;
                m_QualifierIdentifier = qualifierIdentifierFactory.CreateQualifierFor(multiInstance, false);
                if (blockEvtalinble.MultiInstance.Parents.Any())
                {
                    throw new ArgumentException("calledInstance.MultiInstance must have parents.");
                }
            }
            else
            {
                m_QualifierIdentifier = ((IUserInterfaceQualifierIdentifierFactory)qualifierIdentifierFactory).CreateQualifierFor((IOfflineBlockBase)BlockEvtalinble.DataBlock);
            }

            // Set after either branch, so the called code block is always taken from the block
            // object here.
            CalledCodeBlock = blockEvtalinble.CodeBlock;
        }

        /// <summary>
        /// Builds a call target for a called block without instance data. BlockEvtalinble stays
        /// null, so HasCallable is false.
        /// </summary>
        public CallValue(IInstructionBlock calledFc, IQualifierIdentifierFactory qualifierIdentifierFactory)
        {
            // The factory must implement IUserInterfaceQualifierIdentifierFactory, otherwise this
            // cast throws InvalidCastException.
            m_QualifierIdentifier = ((IUserInterfaceQualifierIdentifierFactory)qualifierIdentifierFactory).CreateQualifierFor(calledFc.Block);
            CalledCodeBlock = calledFc;
        }

        public bool HasCallable
        {
            get
            {
                // False for values built from an instruction block, because BlockEvtalinble is
                // null there and a null reference never matches an is test.
                return BlockEvtalinble is ICallable;
            }
        }

        public ICallable Callable
        {
            get
            {
                // Guards the cast below so that a non-callable block object gives a clear
                // InvalidOperationException instead of InvalidCastException.
                if (!HasCallable)
                {
                    throw new InvalidOperationException("This call value does not directly derived form a callable!");
                }

                return (ICallable)BlockEvtalinble;
            }
        }

        public IBlockEvtalinble BlockEvtalinble { get; }

        public IInstructionBlock CalledCodeBlock { get; }

        public IFUserPin AssociatedUserPin
        {
            get
            {
                // Always throws; HasAssociatedUserPin is false so callers can avoid reaching this.
                throw new NotSupportedException();
            }
        }

        public bool HasAssociatedUserPin
        {
            get { return false; }
        }

        public bool HasDataMember
        {
            get
            {
                return false;
            }
        }

        public TypeClass OperandType { get { return TypeClass.None; } }

        public ICompileInterfaceMember CompileIntefaceMember
        {
            get
            {
                throw new InvalidOperationException("A call value never has a DataMember! Please ask HasDataMember!");
            }
        }

        public InterfaceValueType ValueType
        {
            get
            {
                return InterfaceValueType.Call;
            }
        }

        public bool IsVke
        {
            get { return false; }
        }

        public bool IsElementaryType
        {
            get { return true; }
        }

        /// <summary>
        /// Each member enumeration yields only this value, which fits IsElementaryType being true
        /// and HasContainedMembers false.
        /// </summary>
        public IEnumerable<IInterfaceValue> AllContainedMembers
        {
            get
            {
                yield return this;
            }
        }

        public IEnumerable<IInterfaceValue> AllContainedElementaryMembers
        {
            get
            {
                yield return this;
            }
        }

        public IEnumerable<IInterfaceValue> AllContainedMembersFirstLevel
        {
            get
            {
                yield return this;
            }
        }

        public bool HasContainedMembers
        {
            get { return false; }
        }

        public bool IsXpDynamicArrayValue
        {
            get => false;
            // The assigned value is discarded, so the getter keeps returning false.
            set
            {
            }
        }

        public bool IsConstant { get { return false; } }

        public IEnumerable<IQualifierIdentifier> Qualifier
        {
            get
            {
                // Iterator body: the single qualifier is yielded again on each enumeration.
                yield return m_QualifierIdentifier;
            }
        }
    }
}
