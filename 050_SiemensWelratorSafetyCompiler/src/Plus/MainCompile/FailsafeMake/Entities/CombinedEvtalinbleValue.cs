/*
 * Represents a composite value that groups first-level member values under one block object and
 * one tag. Its qualifier is a single identifier built from the value string as a tag. The optional
 * user pin is guarded by HasAssociatedUserPin. Data-block, multi-instance and member-name lookups
 * are forwarded to the wrapped block object. Member enumerations list the supplied first-level
 * values and append this value last; the elementary view filters the flattened list, which removes
 * this value because it is not elementary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Opns.Mapper;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class CombinedEvtalinbleValue : IEvtalinbleValue
    {
        /// <summary>
        /// May be null, in which case AssociatedUserPin throws and HasAssociatedUserPin is false.
        /// </summary>
        private readonly IFUserPin m_AssociatedUserPin;
        /// <summary>
        /// Kept as the given sequence and enumerated again on every access to the member
        /// properties, so a lazy sequence is evaluated each time.
        /// </summary>
        private readonly IEnumerable<IInterfaceValue> m_AllContainedMembersFirstLevel;

        public CombinedEvtalinbleValue(
            IBlockEvtalinble blockEvtalinble,
            IFUserPin userPin,
            InterfaceValueType valueType,
            string value,
            IEnumerable<IInterfaceValue> allContainedFirstLevelMembers,
            IQualifierIdentifierFactory qualifierIdentifierFactory)
        {
            BlockEvtalinble = blockEvtalinble;
            m_AssociatedUserPin = userPin;
            ValueType = valueType;
            m_AllContainedMembersFirstLevel = allContainedFirstLevelMembers;
            // The factory must implement IUserInterfaceQualifierIdentifierFactory or the cast
            // throws; the list always holds exactly one qualifier.
            Qualifier = new List<IQualifierIdentifier>() { ((IUserInterfaceQualifierIdentifierFactory)qualifierIdentifierFactory).CreateQualifierForTag(value) };
        }

        public bool IsConstant { get { return false; } }

        public IEnumerable<IQualifierIdentifier> Qualifier { get; }

        public IFUserPin AssociatedUserPin
        {
            get
            {
                if (m_AssociatedUserPin == null)
                {
                    throw new InvalidOperationException("This value has no AssociatedUserPin. Ask HasAssociatedUserPin before.");
                }

                return m_AssociatedUserPin;
            }
        }

        public bool HasAssociatedUserPin
        {
            get { return m_AssociatedUserPin != null; }
        }

        public bool HasDataMember
        {
            get { return false; }
        }

        public ICompileInterfaceMember CompileIntefaceMember
        {
            get
            {
                throw new InvalidOperationException("CombinedEvtalinbleValues do not have a CompileIntefaceMember!");
            }
        }

        public InterfaceValueType ValueType { get; }

        public bool IsVke
        {
            get { return false; }
        }

        public bool IsElementaryType
        {
            get { return false; }
        }

        public TypeClass OperandType { get { return TypeClass.None; } }

        public IEnumerable<IInterfaceValue> AllContainedMembers
        {
            get
            {
                // Flattens depth-first: each first-level value contributes its own
                // AllContainedMembers, and this value comes last. Example: first-level values A
                // and B, whose AllContainedMembers are [a1, A] and [B], produce a1, A, B, this.
                foreach (var level in m_AllContainedMembersFirstLevel)
                {
                    foreach (var member in level.AllContainedMembers)
                    {
                        yield return member;
                    }
                }

                yield return this;
            }
        }

        public IEnumerable<IInterfaceValue> AllContainedElementaryMembers
        {
            get
            {
                // In the example above, this keeps only the entries whose IsElementaryType is
                // true; this value itself is always dropped.
                return AllContainedMembers.Where(t => t.IsElementaryType);
            }
        }

        public IEnumerable<IInterfaceValue> AllContainedMembersFirstLevel
        {
            get
            {
                // Unlike AllContainedMembers, first-level values are not expanded: with A and B
                // this yields A, B, this.
                foreach (var member in m_AllContainedMembersFirstLevel)
                {
                    yield return member;
                }

                yield return this;
            }
        }

        public bool HasContainedMembers
        {
            // True even when the first-level sequence is empty, since the enumerations still yield
            // this value.
            get { return true; }
        }

        public IFDataBlock DataBlock
        {
            get { return BlockEvtalinble.DataBlock; }
        }

        public bool HasMultiInstance
        {
            get { return BlockEvtalinble.HasMultiInstance; }
        }

        public ICompileInterfaceMember MultiInstance
        {
            get
            {
                return BlockEvtalinble.MultiInstance;
            }
        }

        public ICompileInterfaceMember GetDataMemberByName(string name)
        {
            return BlockEvtalinble.GetDataMemberByName(name);
        }

        public IBlockEvtalinble BlockEvtalinble { get; }

        public bool IsLocalOf(IBlockEvtalinble blockEvtalinble)
        {
            // Uses the block object's Equals, so this is reference equality unless that type
            // overrides Equals.
            return this.BlockEvtalinble.Equals(blockEvtalinble);
        }

        public bool IsXpDynamicArrayValue
        {
            get => false;
            // The assigned value is discarded, so the getter keeps returning false.
            set { }
        }
    }
}
