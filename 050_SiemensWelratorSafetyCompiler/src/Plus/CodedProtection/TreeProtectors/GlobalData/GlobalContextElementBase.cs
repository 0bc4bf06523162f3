/*
 * Defines the shared state and equality rules for global context elements. The constructor stores
 * the node data and sets up a lazily built correction memory; subclasses supply the signature,
 * restriction and detail members. TryGetMemory and GetMemory build that memory on first use from
 * the access sub-record, through the call-and-access tree factory. Equals and GetHashCode compare
 * elements field by field, so they can serve as keys in hashed collections.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.DataContracts;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Common.Qualifiers;
    using WiringRestrictionsEnum = Siemens.Welrator.Safety.Interface.WiringRestrictionsEnum;

    internal abstract class GlobalContextElementBase : IGlobalContextElement, IEquatable<IGlobalContextElement>, IContainsGlobalContextCorrectionMemory
    {
        /// <summary>
        /// Compares interface values while ignoring their type, as its name says; Equals uses it
        /// only for Value.
        /// </summary>
        private static readonly IEqualityComparer<IInterfaceValue> s_ValueEqualityComparer = ValueEqualityComparer.InterfaceValueWithoutType;
        private readonly ICallAndAccessTreeFactory m_CallAndAccessTreeFactory;
        /// <summary>
        /// Built at most once, on the first TryGetMemory or GetMemory call; the value may be null
        /// when the access record matches neither supported shape.
        /// </summary>
        private readonly Lazy<IGlobalContextCorrectionMemory> m_GlobalContextCorrectionMemory;
        /// <summary>
        /// Null means the element has no additional value; HasAdditionalValue and AdditionalValue
        /// both test this.
        /// </summary>
        private readonly IInterfaceValue m_AdditionalValue;

        protected GlobalContextElementBase(
            GlobalContextNodeType type,
            GlobalContextDirectionType directionType,
            IGlobalContextLocalAccessSubRecordBase accessSubRecord,
            IInterfaceValue value,
            IQualifiersConvert qualifiersConvert,
            long macroId,
            ICallAndAccessTreeFactory callAndAccessTreeFactory,
            IInterfaceValue additionalValue)
        {
            // Only the factory is checked here; value and qualifiersConvert are used at once
            // below, so they must also be non-null.
            if (callAndAccessTreeFactory == null)
            {
                throw new ArgumentNullException("callAndAccessTreeFactory");
            }

            m_CallAndAccessTreeFactory = callAndAccessTreeFactory;
            m_AdditionalValue = additionalValue;
            DirectionType = directionType;
            AccessSubRecord = accessSubRecord;
            NodeType = type;
            DebugName = qualifiersConvert.Convert(value.Qualifier);
            Value = value;
            MacroId = macroId;
            // LazyThreadSafetyMode.None gives no locking, so first access must not race across
            // threads.
            m_GlobalContextCorrectionMemory = new Lazy<IGlobalContextCorrectionMemory>(CreateMemoryFromRecord, LazyThreadSafetyMode.None);
        }

        /// <summary>
        /// The 'as T' cast yields null both when no memory exists and when it is of another type,
        /// so false covers both cases.
        /// </summary>
        public bool TryGetMemory<T>(out T memory) where T : class, IGlobalContextCorrectionMemory
        {
            memory = m_GlobalContextCorrectionMemory.Value as T;
            return memory != null;
        }

        /// <summary>
        /// Array records come first and only a single-element array qualifies, using the offset of
        /// element 0; a longer array falls through and yields no memory unless it is also a simple
        /// member.
        /// </summary>
        private IGlobalContextCorrectionMemory CreateMemoryFromRecord()
        {
            var localArray = AccessSubRecord as Records.GlobalContextLocalAccessSubRecord;
            if (localArray != null && localArray.Length == 1)
            {
                return m_CallAndAccessTreeFactory.CreateGlobalContextCorrectionMemoryInDataBlockArray(localArray.CalculateFbOffset(0));
            }

            var localSimpleMember = AccessSubRecord as IGlobalContextLocalAccessSubRecordSimpleMember;
            if (localSimpleMember != null)
            {
                return m_CallAndAccessTreeFactory.CreateGlobalContextCorrectionMemoryInCcorr(localSimpleMember.CorrectionMember);
            }

            // Any other record, or a null one, yields no memory.
            return null;
        }

        /// <summary>
        /// Throws instead of returning false, so callers should use it only when the memory is
        /// known to exist.
        /// </summary>
        public T GetMemory<T>() where T : class, IGlobalContextCorrectionMemory
        {
            T result;
            if (!TryGetMemory(out result))
            {
                throw new InvalidOperationException("This global context element has no memory of type: " + typeof(T));
            }

            return result;
        }

        public abstract WiringRestrictionsEnum Restrictions { get; }

        public abstract int BSignatureValue { get; }

        public abstract string BSignatureDebug { get; }

        public abstract IEnumerable<int> InstanceBSignatures { get; }

        public abstract bool HasDetails { get; }

        public abstract IGlobalContextElementDetails Details { get; }

        public TypeClass OperandType
        {
            get { return Value.OperandType; }
        }

        public GlobalContextNodeType NodeType { get; private set; }

        public GlobalContextDirectionType DirectionType { get; private set; }

        public IGlobalContextLocalAccessSubRecordBase AccessSubRecord { get; private set; }

        public string DebugName { get; private set; }

        public long SummedBSignature
        {
            get
            {
                // Adds the element's own signature to every instance signature in a long
                // accumulator, avoiding int overflow; e.g. BSignatureValue 5 and instances [3, 4]
                // give 12.
                return InstanceBSignatures.Aggregate<int, long>(BSignatureValue, (current, instanceBSignature) => current + instanceBSignature);
            }
        }

        public long MacroId { get; private set; }

        public IInterfaceValue Value { get; private set; }

        public IInterfaceValue AdditionalValue
        {
            get
            {
                // Check HasAdditionalValue first to avoid this exception.
                if (!HasAdditionalValue)
                {
                    throw new InvalidOperationException("This contextelement has no additional value!");
                }

                return m_AdditionalValue;
            }
        }

        public bool HasAdditionalValue
        {
            get { return m_AdditionalValue != null; }
        }

        public bool Equals(IGlobalContextElement other)
        {
            // Elements that do not derive from this base never compare equal, even if they
            // implement the interface.
            var equalityOverload = other as GlobalContextElementBase;

            // Instance signatures must match in order, and the additional value is compared with
            // its own Equals only when both sides have one.
            if (equalityOverload != null &&
                NodeType == equalityOverload.NodeType &&
                DirectionType == equalityOverload.DirectionType &&
                Restrictions == equalityOverload.Restrictions &&
                DebugName == equalityOverload.DebugName &&
                Equals(AccessSubRecord, equalityOverload.AccessSubRecord) &&
                BSignatureValue == equalityOverload.BSignatureValue &&
                BSignatureDebug == equalityOverload.BSignatureDebug &&
                InstanceBSignatures.SequenceEqual(equalityOverload.InstanceBSignatures) &&
                s_ValueEqualityComparer.Equals(Value, equalityOverload.Value) &&
                HasAdditionalValue == equalityOverload.HasAdditionalValue &&
                (!HasAdditionalValue || AdditionalValue.Equals(equalityOverload.AdditionalValue))
                )
            {
                return true;
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            // A null or non-element argument becomes null and so returns false.
            return Equals(obj as IGlobalContextElement);
        }

        public override int GetHashCode()
        {
            // Starts from the four fields that Equals compares first.
            var hashCode = NodeType.GetHashCode() ^ DirectionType.GetHashCode() ^ Restrictions.GetHashCode() ^ DebugName.GetHashCode();

            // With an access record present, the hash depends only on the fields above and that
            // record.
            var accessHashCode = AccessSubRecord != null ? AccessSubRecord.GetHashCode() : (int?)null;
            if (accessHashCode != null)
            {
                return hashCode ^ (int)accessHashCode;
            }

            hashCode = 13 ^ BSignatureValue.GetHashCode() ^
                BSignatureDebug.GetHashCode() ^
                InstanceBSignatures.Aggregate(0, (current, instanceBSignature) => unchecked(current * 31 + instanceBSignature)) ^
                Value.GetHashCode() ^
                HasAdditionalValue.GetHashCode();

            var additionalHashCode = m_AdditionalValue != null ? m_AdditionalValue.GetHashCode() : (int?)null;
            return additionalHashCode != null ? hashCode ^ (int)additionalHashCode : 17;
        }
    }
}
