/*
 * Abstract base for values that take part in a compiled interface: each records a value kind, a
 * VKE flag and an operand type, and may also hold a user pin and a compile-interface data member.
 * Every constructor chains to the first one, which sets the defaults; the pin and member variants
 * then store those objects and work out elementary-ness from the member. Derived classes supply
 * the qualifier sequence and register children through AddContainedMember, which the enumeration
 * properties walk. Equality and hashing use the value type, the qualifiers and the user pin, but
 * not the data member or the children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    [System.Diagnostics.DebuggerDisplay("({ValueType}) {Siemens.Welrator.Safety.Common.Qualifiers.QualifierIdentifier.DebugConvertDisplay(this)}")]
    internal abstract class InterfaceValueBase : IInterfaceValue
    {
        private readonly IFUserPin m_FUserPin;
        /// <summary>
        /// Not readonly because the protected setter of CompileIntefaceMember can replace the
        /// member after construction.
        /// </summary>
        private ICompileInterfaceMember m_DataMember;
        /// <summary>
        /// Children that derived classes register; it stays empty unless AddContainedMember is
        /// called.
        /// </summary>
        private readonly IList<IInterfaceValue> m_ContainedMembers;

        public abstract IEnumerable<IQualifierIdentifier> Qualifier { get; }

        protected InterfaceValueBase(InterfaceValueType valueType, bool isVke, TypeClass operandType)
        {
            this.ValueType = valueType;
            this.IsVke = isVke;
            // Defaults to true, and only the data-member constructors overwrite it, so a value
            // without a member counts as elementary.
            this.IsElementaryType = true;
            this.m_ContainedMembers = new List<IInterfaceValue>();
            this.OperandType = operandType;
            IsXpDynamicArrayValue = false;
        }

        protected InterfaceValueBase(IFUserPin userPin, InterfaceValueType valueType, bool isVke, TypeClass operandType)
            : this(valueType, isVke, operandType)
        {
            // This null check runs after the chained constructor has already set the defaults.
            this.m_FUserPin = userPin ?? throw new ArgumentNullException("userPin");
        }

        protected InterfaceValueBase(ICompileInterfaceMember dataMember, InterfaceValueType valueType, bool isVke)
            : this(valueType, isVke, dataMember.TypeData.OperandType)
        {
            this.m_DataMember = dataMember ?? throw new ArgumentNullException("dataMember");
            this.IsElementaryType = IsElementaryMember(dataMember);
        }

        protected InterfaceValueBase(IFUserPin userPin, ICompileInterfaceMember dataMember, InterfaceValueType valueType, bool isVke)
            : this(userPin, valueType, isVke, dataMember.TypeData.OperandType)
        {
            this.m_DataMember = dataMember;
            this.IsElementaryType = IsElementaryMember(dataMember);
        }

        public bool HasAssociatedUserPin
        {
            get { return this.m_FUserPin != null; }
        }

        public IFUserPin AssociatedUserPin
        {
            get
            {
                // Reading this without a pin throws InvalidOperationException, so callers test
                // HasAssociatedUserPin first.
                if (!HasAssociatedUserPin)
                {
                    ThrowHasNoPropertyException("AssociatedUserPin");
                }
                return this.m_FUserPin;
            }
        }

        public bool IsElementaryType { get; protected set; }

        public bool HasDataMember
        {
            get { return this.m_DataMember != null; }
        }

        public ICompileInterfaceMember CompileIntefaceMember
        {
            get
            {
                if (!HasDataMember)
                {
                    ThrowHasNoPropertyException("DataMember");
                }
                return this.m_DataMember;
            }
            protected set
            {
                this.m_DataMember = value;
            }
        }

        public InterfaceValueType ValueType { get; }
        public bool IsVke { get; }
        public TypeClass OperandType { get; }

        /// <summary>
        /// Post-order walk: each child's whole subtree, ending with that child, comes before this
        /// value, which is always yielded last. For a parent P with children A (which has child A1)
        /// and B, the order is A1, A, B, P.
        /// </summary>
        public IEnumerable<IInterfaceValue> AllContainedMembers
        {
            get
            {
                foreach (IInterfaceValue containedMember in this.m_ContainedMembers)
                {
                    foreach (IInterfaceValue nonConstContainedMember in containedMember.AllContainedMembers)
                    {
                        yield return nonConstContainedMember;
                    }
                }
                yield return this;
            }
        }

        public IEnumerable<IInterfaceValue> AllContainedElementaryMembers
        {
            // Filters the recursive walk, so this value itself is included when it is elementary.
            get { return AllContainedMembers.Where(t => t.IsElementaryType); }
        }

        /// <summary>
        /// Goes one level deep only: for the P example above it yields A, B, P and skips A1.
        /// </summary>
        public IEnumerable<IInterfaceValue> AllContainedMembersFirstLevel
        {
            get
            {
                foreach (var member in this.m_ContainedMembers)
                {
                    yield return member;
                }
                yield return this;
            }
        }

        /// <summary>
        /// Only AddContainedMember sets this to true, and it is never reset.
        /// </summary>
        public virtual bool HasContainedMembers { get; private set; }

        public bool IsXpDynamicArrayValue { get; set; }

        protected void AddContainedMember(IInterfaceValue containedValue)
        {
            this.m_ContainedMembers.Add(containedValue);
            HasContainedMembers = true;
        }

        public bool IsConstant => ValueType == InterfaceValueType.Constant;

        public override int GetHashCode()
        {
            // Summing the qualifier hashes ignores their order, but Equals compares qualifiers in
            // sequence, so values that differ only in qualifier order share a hash without being
            // equal. When there is no pin, the factor 1 stands in for the pin's hash.
            return 1107 * ValueType.GetHashCode()
                   + 1051 * Qualifier.Aggregate(0,
                                                (acc, x) => acc + x.GetHashCode()) + 1039
                   * (HasAssociatedUserPin ? AssociatedUserPin.GetHashCode() : 1);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // A different hash rejects early; after that, only another InterfaceValueBase can
            // compare equal.
            if (obj.GetHashCode() == GetHashCode())
            {
                var itf = obj as InterfaceValueBase;
                if (itf != null)
                {
                    return Equals(itf);
                }
            }
            return false;
        }

        private bool IsElementaryMember(IInterfaceMember dataMember)
        {
            // Any member whose context is not STRUCT counts as elementary.
            return !dataMember.AreYouA(DataMemberContext.STRUCT);
        }

        private void ThrowHasNoPropertyException(string propertyName)
        {
            // The message joins the qualifiers with dots and names the value type, the runtime
            // class and the property. Because the property name is reused as the Has suffix,
            // passing "DataMember" makes the hint read HasDataMember.
            throw new InvalidOperationException(string.Format("This {0} of ValueType {1}[{2}] has no {3}, please ask Has{4} before accessing.",
                                                               string.Join(".", Qualifier.Select(x=>x.ToString()).ToArray()),
                                                               ValueType,
                                                               GetType().Name,
                                                               propertyName,
                                                               propertyName));
        }

        private bool Equals(InterfaceValueBase itf)
        {
            // The pins must be both absent, or both present and equal; after that the value type
            // and the ordered qualifier sequence must match.
            bool hasAssociatedUserPin = HasAssociatedUserPin;
            if (itf.HasAssociatedUserPin != hasAssociatedUserPin)
            {
                return false;
            }
            if (hasAssociatedUserPin && !AssociatedUserPin.Equals(itf.AssociatedUserPin))
            {
                return false;
            }
            return ValueType.Equals(itf.ValueType) && Qualifier.SequenceEqual(itf.Qualifier);
        }
    }
}
