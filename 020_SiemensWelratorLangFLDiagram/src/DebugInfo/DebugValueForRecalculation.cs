/*
 * Wraps an underlying IDebugValue (the aggregated value) and lets callers override its job flags,
 * age, raw value, output string, output format and data type with calculated values. Getters
 * prefer an override and otherwise fall back to the aggregated value; most operations without an
 * override forward to it, or throw DebugValueForRecalculationException when it is null. Output
 * strings come from TryGetOutputString, which uses a pinned string, the aggregated value itself,
 * or a privately owned helper debug value that is loaded with the calculated or copied value and
 * given the requested format and type. A nested helper can pin the current aggregated values as
 * overrides for an editor. Format changes undo that snapshot and then take it again.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.ResourceHandling.UserInterfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0;
using System.Linq;
using DebugValueFldDataSourceV12_0 = Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugValueFldDataSourceV12_0;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Calculated overrides are stored as nullable fields or a null-able string, so "no override"
    /// is null. Once any of flags, age, value or output string is set, StatusValid is decided by
    /// CalcStatusValid instead of the aggregated value.
    /// </summary>
    internal class DebugValueForRecalculation : IDebugValue, IDebugValueFLD, IDebugValueSTX, IDebugValueForNUnitTest, IDebugValueRecalculateableV12_0
    {
        /// <summary>
        /// Takes a snapshot for the editor. For each of flags, age, value and output string that
        /// has no override yet, Cache fills in the current effective value as an override and
        /// records that it did so. UndoCacheing clears only the overrides it filled in, so
        /// overrides set by SetCalcValue or other callers are kept.
        /// </summary>
        private class CachePLCDebugValuesForEditorHelper
        {
            /// <summary>
            /// The owning value whose private override fields are read and written directly.
            /// </summary>
            private DebugValueForRecalculation m_DebugValueFld;
            /// <summary>
            /// Each bool records whether Cache wrote the matching override, so UndoCacheing knows
            /// which ones to restore.
            /// </summary>
            private bool m_CalcFlagsCached;
            /// <summary>
            /// The previous override value. Cache only writes when the override was null, so this
            /// holds null.
            /// </summary>
            private DebugValueJobFlags? m_OldCalcFlags;
            private bool m_CalcAgeCached;
            private int? m_OldCalcAge;
            private bool m_CalcValueCached;
            private long? m_OldCalcValue;
            private bool m_CalcOutputStringCached;
            private string m_OldCalcOutputString;

            public CachePLCDebugValuesForEditorHelper(DebugValueForRecalculation debugValueFld)
            {
                if (debugValueFld == null)
                {
                    throw new ArgumentNullException("debugValueFld");
                }
                m_DebugValueFld = debugValueFld;
            }

            /// <summary>
            /// The four overrides are handled independently. One can be pinned while another is
            /// skipped because it already had an override.
            /// </summary>
            public void Cache()
            {
                // Only pinned when there is no flags override and an aggregated value exists to
                // copy from. Otherwise it is marked as not cached, so UndoCacheing leaves the
                // field alone.
                if (this.m_DebugValueFld.m_CalcFlags == null && this.m_DebugValueFld.AggregatedDebugValue != null)
                {
                    m_OldCalcFlags = this.m_DebugValueFld.m_CalcFlags;
                    m_CalcFlagsCached = true;
                    // Copies the aggregated flags as they are at this moment, so later changes to
                    // the aggregated value no longer show until the snapshot is undone.
                    this.m_DebugValueFld.m_CalcFlags = new DebugValueJobFlags?(this.m_DebugValueFld.AggregatedDebugValue.JobFlags);
                }
                else
                {
                    m_CalcFlagsCached = false;
                }
                if (this.m_DebugValueFld.m_CalcAge == null && this.m_DebugValueFld.AggregatedDebugValue != null)
                {
                    m_OldCalcAge = this.m_DebugValueFld.m_CalcAge;
                    m_CalcAgeCached = true;
                    // Pins the aggregated age. A negative age pinned here makes CalcStatusValid
                    // report invalid.
                    this.m_DebugValueFld.m_CalcAge = new int?(this.m_DebugValueFld.AggregatedDebugValue.Age);
                }
                else
                {
                    m_CalcAgeCached = false;
                }
                // Stores the value with negation already applied, using the aggregated value's
                // hardware type mapped to a base type. For a type class not listed in the switch,
                // the field stays null but is still marked as cached.
                if (this.m_DebugValueFld.m_CalcValue == null && this.m_DebugValueFld.AggregatedDebugValue != null)
                {
                    m_OldCalcValue = this.m_DebugValueFld.m_CalcValue;
                    m_CalcValueCached = true;
                    // Selects the negation rule from the aggregated value's type, not from this
                    // object's DataType override.
                    TypeClass typeClass = this.m_DebugValueFld.AggregatedDebugValue.DataType.HWTypeToBaseType();

                    switch ( typeClass )
                    {
                    case TypeClass.Bool:
                        this.m_DebugValueFld.m_CalcValue = ( long )this.m_DebugValueFld.AggregatedDebugValue.RawValueInteger;
                        // Without negation, the raw integer is stored unchanged.
                        if( !m_DebugValueFld.m_NegatedResult )
                            break;
                        // Flips only bit 0 and clears the rest. Raw 1 gives 1 & ~1 = 0, and raw 0
                        // gives 1 & ~0 = 1.
                        this.m_DebugValueFld.m_CalcValue = ( 1L & ~this.m_DebugValueFld.m_CalcValue.Value );
                        break;
                    case TypeClass.Byte:
                    case TypeClass.Word:
                    case TypeClass.Int:
                    case TypeClass.Dword:
                    case TypeClass.Dint:
                    case TypeClass.Lword:
                        this.m_DebugValueFld.m_CalcValue = (long)this.m_DebugValueFld.AggregatedDebugValue.RawValueInteger;
                        // Negation for wider types depends on whether this value is presented as
                        // Bool.
                        if (m_DebugValueFld.m_NegatedResult)
                        {
                            // A Bool result carried in a byte is treated as a logical value. Any
                            // nonzero byte counts as true, so inverting the bits would give a
                            // nonzero result again.
                            if (this.m_DebugValueFld.DataType == TypeClass.Bool && this.m_DebugValueFld.AggregatedDebugValue.DataType.HWTypeToBaseType() == TypeClass.Byte)
                            {
                                // Byte 0 gives 1, and any other byte (for example 4) gives 0.
                                this.m_DebugValueFld.m_CalcValue = (long)((this.m_DebugValueFld.AggregatedDebugValue.RawValueInteger == 0) ? 1 : 0);
                            }
                            else
                            {
                                // Full bitwise complement of the 64-bit value. Raw 5 becomes -6,
                                // with every higher bit set.
                                this.m_DebugValueFld.m_CalcValue = ~this.m_DebugValueFld.m_CalcValue;
                            }
                        }
                        break;
                    }
                }
                else
                {
                    m_CalcValueCached = false;
                }
                // The output string is pinned even when there is no aggregated value. It is
                // computed after the other overrides are set, so it reflects the pinned value and
                // flags.
                if (this.m_DebugValueFld.m_CalcOutputString == null)
                {
                    m_OldCalcOutputString = this.m_DebugValueFld.m_CalcOutputString;
                    m_CalcOutputStringCached = true;
                    // Reading OutputString runs the full TryGetOutputString path. If the status is
                    // invalid at this point, the pinned string is empty rather than null, which
                    // still counts as an override.
                    this.m_DebugValueFld.m_CalcOutputString = this.m_DebugValueFld.OutputString;
                }
                else
                {
                    m_CalcOutputStringCached = false;
                }
            }

            /// <summary>
            /// Restores exactly the overrides Cache filled in and resets each flag, so a second
            /// call does nothing.
            /// </summary>
            public void UndoCacheing()
            {
                if (m_CalcFlagsCached)
                {
                    this.m_DebugValueFld.m_CalcFlags = m_OldCalcFlags;
                    m_CalcFlagsCached = false;
                }
                if (m_CalcAgeCached)
                {
                    this.m_DebugValueFld.m_CalcAge = m_OldCalcAge;
                    m_CalcAgeCached = false;
                }
                if (m_CalcValueCached)
                {
                    this.m_DebugValueFld.m_CalcValue = m_OldCalcValue;
                    m_CalcValueCached = false;
                }
                if (m_CalcOutputStringCached)
                {
                    this.m_DebugValueFld.m_CalcOutputString = m_OldCalcOutputString;
                    m_CalcOutputStringCached = false;
                }
            }
        }
        /// <summary>
        /// Calculated job flags. Null means the aggregated flags are used.
        /// </summary>
        private DebugValueJobFlags? m_CalcFlags;
        private int? m_CalcAge;
        /// <summary>
        /// Calculated raw value. When set, DataSource reports Calculated and the raw value getters
        /// return it, truncated or reinterpreted as needed.
        /// </summary>
        private long? m_CalcValue;
        /// <summary>
        /// Helper debug value used to render output strings. It is owned by this object: it is
        /// disposed in SetCalcValue and Dispose, and it is replaced when a larger buffer is needed.
        /// </summary>
        private IDebugValue m_CalcDebugValue;
        /// <summary>
        /// When true, raw reads from the aggregated value are inverted. See RawValueInteger for the
        /// rules.
        /// </summary>
        private bool m_NegatedResult;
        private IDebugValue m_AggregatedDebugValue;
        private Mnemonic m_Mnemonic;
        private int m_UId;
        /// <summary>
        /// Default format override. It takes precedence over the address and type defaults in
        /// DefaultFormat, and over the aggregated format in OutputFormat.
        /// </summary>
        private Format? m_DefaultOutputFormat;
        /// <summary>
        /// Explicit output format override. It is set through the OutputFormat setter and has the
        /// highest precedence.
        /// </summary>
        private Format? m_CalcOutputFormat;
        /// <summary>
        /// Data type override. It wins over the aggregated value's type in DataType, and it is
        /// forced onto the helper debug value when formatting.
        /// </summary>
        private TypeClass? m_CalcOperandType;
        /// <summary>
        /// Format list set by SetPossibleFormatList or the setter. Null means PossibleFormatList
        /// falls back to a lookup by type or by address.
        /// </summary>
        private IList<Format> m_PossibleFormatList;
        private bool m_IsDisposed;
        /// <summary>
        /// Pinned output string. When it is non-null, TryGetOutputString returns it as it is, and
        /// CalcStatusValid treats the value as valid unless the age is negative.
        /// </summary>
        private string m_CalcOutputString;
        /// <summary>
        /// The current editor snapshot, or null when none exists. Its presence makes the format
        /// setters undo the snapshot and take it again.
        /// </summary>
        private CachePLCDebugValuesForEditorHelper m_CachePLCDebugValuesHelper;
        private IDebugValueDependencyResolver m_DependencyResolver;

        /// <summary>
        /// Fetched lazily from the dependency resolver on first use.
        /// </summary>
        private IDebugDataAddressFormatDefinitions m_DebugDataAddressFormatDefinitions;

        #region CTOR
        /// <summary>
        /// Takes the mnemonic from the resolver. Init leaves all calculated overrides empty and
        /// negation off, so a new instance reflects only its aggregated value, which is null here.
        /// </summary>
        public DebugValueForRecalculation(IDebugValueDependencyResolver dependencyResolver)
        {
            if (dependencyResolver == null)
            {
                throw new ArgumentNullException("dependencyResolver");
            }
            m_Mnemonic = dependencyResolver.Mnemonic;
            m_DependencyResolver = dependencyResolver;
            Init();
        }

        /// <summary>
        /// Sets the identifier after the base constructor has run. A UId of 0 is left out of
        /// ToString.
        /// </summary>
        public DebugValueForRecalculation(IDebugValueDependencyResolver dependencyResolver, int UId)
            : this(dependencyResolver)
        {
            m_UId = UId;
        }

        /// <summary>
        /// The aggregated value may be null. In that case most forwarding members throw until
        /// AggregatedDebugValue is set.
        /// </summary>
        public DebugValueForRecalculation(IDebugValueDependencyResolver dependencyResolver, IDebugValue aggregatedDebugValue)
            : this(dependencyResolver)
        {
            m_AggregatedDebugValue = aggregatedDebugValue;
        }

        /// <summary>
        /// Chains through the UId constructor and then attaches the aggregated value.
        /// </summary>
        public DebugValueForRecalculation(IDebugValueDependencyResolver dependencyResolver, IDebugValue aggregatedDebugValue, int UId)
            : this(dependencyResolver, UId)
        {
            m_AggregatedDebugValue = aggregatedDebugValue;
        }


        #endregion

        #region Properties
        protected IDebugValueDependencyResolver DependencyResolver
        {
            get { return m_DependencyResolver; }
        }


        protected DebugValueJobFlags? CalcFlags
        {
            get { return m_CalcFlags; }
            set { m_CalcFlags = value; }
        }

        protected int? CalcAge
        {
            get { return m_CalcAge; }
            set { m_CalcAge = value; }
        }

        /// <summary>
        /// Exposes the raw-value override under a different name from the field.
        /// </summary>
        protected long? CalcDebugValue
        {
            get { return m_CalcValue; }
            set { m_CalcValue = value; }
        }

        protected Format? CalcOutputFormat
        {
            get { return m_CalcOutputFormat; }
            set { m_CalcOutputFormat = value; }
        }

        /// <summary>
        /// Checks the overrides in order and falls back to the aggregated value for each missing
        /// part. A negative age fails first. Then a pinned output string is enough to pass.
        /// Otherwise the flags must contain StatusInformationValid, and a value must exist, either
        /// as an override or as a non-empty aggregated byte buffer.
        /// </summary>
        protected virtual bool CalcStatusValid
        {
            get
            {
                int? age = null;
                if (m_CalcAge.HasValue)
                {
                    age = m_CalcAge.Value;
                }
                else if (AggregatedDebugValue != null)
                {
                    age = AggregatedDebugValue.Age;
                }
                // A negative age marks the value invalid, even when a pinned output string exists.
                // For example, Age = -1 with an output string set still returns false.
                if (age.HasValue && age.Value < 0)
                {
                    return false;
                }
                if (m_CalcOutputString != null)
                {
                    return true;
                }
                DebugValueJobFlags? debugValueJobFlags = null;
                if (m_CalcFlags.HasValue)
                {
                    debugValueJobFlags = m_CalcFlags.Value;
                }
                else if (AggregatedDebugValue != null)
                {
                    debugValueJobFlags = AggregatedDebugValue.JobFlags;
                }
                // All bits of StatusInformationValid must be set. Missing flags with no aggregated
                // value also fail.
                if (debugValueJobFlags == null || (debugValueJobFlags.Value & DebugValueJobFlags.StatusInformationValid) != DebugValueJobFlags.StatusInformationValid)
                {
                    return false;
                }
                long? calcValue = null;
                byte[] rawValueByteBuffer = null;
                if (m_CalcValue.HasValue)
                {
                    calcValue = m_CalcValue.Value;
                }
                else if (AggregatedDebugValue != null)
                {
                    rawValueByteBuffer = AggregatedDebugValue.RawValueByteBuffer;
                }
                // When a value override exists the byte buffer is never read, so a calculated
                // value counts as valid even if the aggregated buffer is empty.
                if (!calcValue.HasValue && (rawValueByteBuffer == null || rawValueByteBuffer.Length == 0))
                {
                    return false;
                }
                return true;
            }
        }

        protected string CalcOutputString
        {
            get { return m_CalcOutputString; }
            set { m_CalcOutputString = value; }
        }

        /// <summary>
        /// Resolves and stores the definitions on first access. Later calls return the stored
        /// instance without asking the resolver again.
        /// </summary>
        protected IDebugDataAddressFormatDefinitions DebugDataAddressFormatDefinitions
        {
            get
            {
                if (m_DebugDataAddressFormatDefinitions == null)
                {
                    m_DebugDataAddressFormatDefinitions = DependencyResolver.DebugDataAddressFormatDefinitions;
                }
                return m_DebugDataAddressFormatDefinitions;
            }
        }
        #endregion

        #region IDebugValueFLD Members
        /// <summary>
        /// The setter only swaps the reference. It does not dispose the previous value, clear
        /// overrides or reset the helper debug value.
        /// </summary>
        public IDebugValue AggregatedDebugValue
        {
            get { return m_AggregatedDebugValue; }
            set { m_AggregatedDebugValue = value; }
        }

        /// <summary>
        /// Negiert das Ergebnis im Falle eines RLO aus der PLC (basierend auf der Übergabe aus dem RLLToFBD Kompilat).
        /// Das Negieren dieses Wertes aus der PLC bezieht sich nur auf den Wert der im RLO-Bit steht.
        /// </summary>
        public bool NegatedResult
        {
            get { return m_NegatedResult; }
            set { m_NegatedResult = value; }
        }

        /// <summary>
        /// Die Quelle auf die sich RawValueInteger, RawValueUnsignedInteger etc. beziehen
        /// </summary>
        public virtual DebugValueForRecalculationDataSource DataSource
        {
            get
            {
                if (m_CalcValue.HasValue)
                {
                    return DebugValueForRecalculationDataSource.Calculated;
                }
                if (AggregatedDebugValue != null)
                {
                    return DebugValueForRecalculationDataSource.PLC;
                }
                return DebugValueForRecalculationDataSource.None;
            }
        }

        /// <summary>
        /// The AgeSource specifies where the Age from this DebugValue came from.
        /// </summary>
        public DebugValueForRecalculationDataSource AgeSource
        {
            get
            {
                int dummy;
                DebugValueForRecalculationDataSource ageSource;
                GetAgeAndAgeSource(out dummy, out ageSource);
                return ageSource;
            }
        }
        #endregion

        #region Attribute
        /// <summary>
        /// The getter returns -1 when there is neither an override nor an aggregated value. Setting
        /// it creates an age override, so StatusValid is decided by CalcStatusValid from then on.
        /// </summary>
        public int Age
        {
            get
            {
                int age;
                DebugValueForRecalculationDataSource ageSource;
                GetAgeAndAgeSource(out age, out ageSource);
                return age;
            }
            set
            {
                m_CalcAge = value;
            }
        }

        /// <summary>
        /// Returns None when there is neither an override nor an aggregated value. Setting it
        /// creates a flags override, with the same effect on StatusValid as setting Age.
        /// </summary>
        public virtual DebugValueJobFlags JobFlags
        {
            get
            {
                DebugValueJobFlags result = DebugValueJobFlags.None;
                if (m_CalcFlags.HasValue)
                {
                    result = m_CalcFlags.Value;
                }
                else if (AggregatedDebugValue != null)
                {
                    result = AggregatedDebugValue.JobFlags;
                }
                return result;
            }
            set
            {
                m_CalcFlags = value;
            }
        }

        /// <summary>
        /// Returns 0 while the status is invalid. A value override is truncated to 32 bits without
        /// applying negation, because negation is already part of the calculated value. Aggregated
        /// values are inverted only when NegatedResult is set and a data address exists.
        /// </summary>
        public virtual int RawValueInteger
        {
            get
            {
                int result = 0;
                if (!StatusValid)
                {
                    return 0;
                }
                if (m_CalcValue.HasValue)
                {
                    result = (int)m_CalcValue.Value;
                }
                else if (AggregatedDebugValue != null)
                {
                    result = AggregatedDebugValue.RawValueInteger;
                    if (DataAddress != null && NegatedResult)
                    {
                        // Same byte-as-Bool rule as in the snapshot helper: 0 becomes 1, and any
                        // nonzero value becomes 0.
                        if ( DataType == TypeClass.Bool && Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.HWOperandTypeMapping.HWTypeToBaseType(AggregatedDebugValue.DataType) == TypeClass.Byte )
                        {
                            result = ((result == 0) ? 1 : 0);
                        }
                        else
                        {
                            result = ~result;
                            IDebugDataAddressForSTL debugDataAddressForSTL = AggregatedDebugValue.DataAddress as IDebugDataAddressForSTL;
                            // For an STL data address with a status bit, only bit 0 is kept. For
                            // example, raw 1 becomes ~1 = -2, and -2 & 1 = 0.
                            if (debugDataAddressForSTL != null && debugDataAddressForSTL.StatusBit.HasValue)
                            {
                                result &= 1;
                            }
                        }
                    }
                }
                return result;
            }
            // Writes go straight to the aggregated value and do not touch m_CalcValue. While an
            // override exists, the getter keeps returning the override.
            set
            {
                if (AggregatedDebugValue != null)
                {
                    AggregatedDebugValue.RawValueInteger = value;
                    return;
                }
                throw new DebugValueForRecalculationException();
            }
        }

        /// <summary>
        /// Unlike RawValueInteger, this getter throws instead of returning 0 when there is no
        /// override and no aggregated value. That case is only reachable while StatusValid is true
        /// through other overrides.
        /// </summary>
        public virtual uint RawValueUnsignedInteger
        {
            get
            {
                if (!StatusValid)
                {
                    return 0u;
                }
                uint rawValue;
                if (m_CalcValue.HasValue)
                {
                    // A negative override is reinterpreted by an unchecked cast. For example, -1
                    // becomes 4294967295.
                    rawValue = (uint)m_CalcValue.Value;
                }
                else
                {
                    if (AggregatedDebugValue == null)
                    {
                        throw new DebugValueForRecalculationException();
                    }
                    rawValue = AggregatedDebugValue.RawValueUnsignedInteger;
                    if (DataAddress != null && NegatedResult)
                    {
                        // Negation always uses the full bitwise complement here. The byte-as-Bool
                        // rule of RawValueInteger is not applied.
                        rawValue = ~rawValue;
                        IDebugDataAddressForSTL debugDataAddressForSTL = AggregatedDebugValue.DataAddress as IDebugDataAddressForSTL;
                        if (debugDataAddressForSTL != null && debugDataAddressForSTL.StatusBit.HasValue)
                        {
                            rawValue &= 1u;
                        }
                    }
                }
                return rawValue;
            }
            set
            {
                if (AggregatedDebugValue == null)
                {
                    throw new DebugValueForRecalculationException();
                }
                AggregatedDebugValue.RawValueUnsignedInteger = value;
            }
        }

        /// <summary>
        /// 64-bit signed counterpart with the same precedence, negation and status-bit masking as
        /// RawValueUnsignedInteger.
        /// </summary>
        public virtual long RawValueInteger64
        {
            get
            {
                if (!StatusValid)
                {
                    return 0L;
                }
                long rawValue;
                if (m_CalcValue.HasValue)
                {
                    rawValue = m_CalcValue.Value;
                }
                else
                {
                    if (AggregatedDebugValue == null)
                    {
                        throw new DebugValueForRecalculationException();
                    }
                    rawValue = AggregatedDebugValue.RawValueInteger64;
                    if (DataAddress != null && NegatedResult)
                    {
                        rawValue = ~rawValue;
                        IDebugDataAddressForSTL debugDataAddressForSTL = AggregatedDebugValue.DataAddress as IDebugDataAddressForSTL;
                        if (debugDataAddressForSTL != null && debugDataAddressForSTL.StatusBit.HasValue)
                        {
                            rawValue &= 1L;
                        }
                    }
                }
                return rawValue;
            }
            set
            {
                if (AggregatedDebugValue != null)
                {
                    AggregatedDebugValue.RawValueInteger64 = value;
                    return;
                }
                throw new DebugValueForRecalculationException();
            }
        }

        /// <summary>
        /// After negation, the result is masked to the operand width, so bits above the operand
        /// size stay clear.
        /// </summary>
        public virtual ulong RawValueUnsignedInteger64
        {
            get
            {
                if (!StatusValid)
                {
                    return 0u;
                }
                ulong rawValue;
                if (m_CalcValue.HasValue)
                {
                    rawValue = (ulong)m_CalcValue.Value;
                }
                else
                {
                    if (AggregatedDebugValue == null)
                    {
                        throw new DebugValueForRecalculationException();
                    }
                    rawValue = AggregatedDebugValue.RawValueUnsignedInteger64;
                    if (DataAddress != null && NegatedResult)
                    {
                        // OperandWidth throws when the aggregated value is not an
                        // IDebugValueForSTL, so this negation path needs one.
                        rawValue = ~rawValue;
                        IDebugDataAddressForSTL debugDataAddressForSTL = AggregatedDebugValue.DataAddress as IDebugDataAddressForSTL;
                        if (debugDataAddressForSTL != null && debugDataAddressForSTL.StatusBit.HasValue)
                        {
                            rawValue &= 1L;
                        }
                        // Widths not listed, and the multi-byte widths, keep the all-ones mask, so
                        // the value is left unmasked. For WORD, raw 0x00FF becomes ~0x00FF, and
                        // masking with 0xFFFF gives 0xFF00.
                        ulong value = ulong.MaxValue;
                        switch (OperandWidth)
                        {
                            case OperandWidth.BIT:
                                value = 1ul;
                                break;
                            case OperandWidth.BYTE:
                                value = byte.MaxValue;
                                break;
                            case OperandWidth.WORD:
                                value = ushort.MaxValue;
                                break;
                            case OperandWidth.DWORD:
                                value = uint.MaxValue;
                                break;
                            case OperandWidth.DOUBLE_BYTE:
                            case OperandWidth.THREE_BYTE:
                            case OperandWidth.FOUR_BYTE:
                            case OperandWidth.EIGHT_BYTE:
                                break;
                        }
                        rawValue &= value;
                    }
                }
                return rawValue;
            }
            set
            {
                if (AggregatedDebugValue != null)
                {
                    AggregatedDebugValue.RawValueUnsignedInteger64 = value;
                    return;
                }
                throw new DebugValueForRecalculationException();
            }
        }
        #endregion

        /// <summary>
        /// Identifier stored with the value and shown in ToString when it is nonzero. It is also
        /// exposed through the V12_0 interface.
        /// </summary>
        internal int UId
        {
            get
            {
                return m_UId;
            }

            set
            {
                m_UId = value;
            }
        }

        /// <summary>
        /// Available only when the aggregated value is an IDebugValueForSTL. Otherwise it throws,
        /// including when there is no aggregated value.
        /// </summary>
        internal OperandWidth OperandWidth
        {
            get
            {
                if (AggregatedDebugValue is IDebugValueForSTL debugValueForSTL)
                    return debugValueForSTL.OperandWidth;
                throw new DebugValueForRecalculationException();
            }
        }

        /// <summary>
        /// These static helpers clear the format flags and assign a fixed format. When called on
        /// this object, they go through its own OutputFormat setter, so the assignment also becomes
        /// the format override and refreshes any snapshot.
        /// </summary>
        private static void SetOutputFormatingToDecimal(IDebugValue debugValue)
        {
            if (debugValue != null)
            {
                debugValue.OutputFormatFlags = FormatFlags.None;
                debugValue.OutputFormat = Format.DDTT_D_S7;
            }
        }

        private static void SetOutputFormatingToHexadecimal(IDebugValue debugValue)
        {
            if (debugValue != null)
            {
                debugValue.OutputFormatFlags = FormatFlags.None;
                debugValue.OutputFormat = Format.HEXB_D_S7;
            }
        }

        private static void SetOutputFormatingToFloatingPoint(IDebugValue debugValue)
        {
            if (debugValue != null)
            {
                debugValue.OutputFormatFlags = FormatFlags.None;
                debugValue.OutputFormat = Format.FLOAT_D_S7;
            }
        }

        /// <summary>
        /// Sets the format before the flags, the reverse of the other helpers. On this object,
        /// DefaultFormat itself follows the default override and the type and address lookups.
        /// </summary>
        private static void SetOutputFormatingToDefault(IDebugValue debugValue)
        {
            if (debugValue != null)
            {
                debugValue.OutputFormat = debugValue.DefaultFormat;
                debugValue.OutputFormatFlags = FormatFlags.None;
            }
        }

        /// <summary>
        /// Three outcomes. An invalid status returns false with an empty string. A pinned output
        /// string is returned with the format marked valid. Otherwise the string is rendered by
        /// TryGetOutputStringInternal.
        /// </summary>
        protected bool TryGetOutputString(out string outputString, out bool outputFormatValid)
        {
            outputString = string.Empty;
            bool succeeded = false;
            outputFormatValid = false;
            if (!StatusValid)
            {
                succeeded = false;
            }
            else if (CalcOutputString != null)
            {
                outputString = CalcOutputString;
                outputFormatValid = true;
                succeeded = true;
            }
            else
            {
                succeeded = TryGetOutputStringInternal(out outputString, out outputFormatValid);
            }
            return succeeded;
        }

        /// <summary>
        /// Chooses what renders the string. The helper debug value is used when a calculated value
        /// exists, or when the requested format or type differs from the aggregated value.
        /// Otherwise the aggregated value renders it directly. Returns false only when no renderer
        /// is available.
        /// </summary>
        protected virtual bool TryGetOutputStringInternal(out string outputString, out bool outputFormatValid)
        {
            bool result = false;
            outputString = null;
            outputFormatValid = false;

            // Side effect: a negated aggregated value is turned into a value override here. After
            // the first render, DataSource reports Calculated and StatusValid is decided by
            // CalcStatusValid.
            if ( !m_CalcValue.HasValue && m_NegatedResult )
            {
                m_CalcValue = ( long )RawValueInteger;
            }

            bool useCalcValueForOutputString = UseCalcValueForOutputString();
            bool formatingOfAggregatedDebugValueNeedsDecorating = FormatingOfAggregatedDebugValueNeedsDecorating();
            Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugValue outputStringGenerator = null;
            if (useCalcValueForOutputString || formatingOfAggregatedDebugValueNeedsDecorating)
            {
                IDebugValue debugValue = m_CalcDebugValue;
                // The existing helper is reused. A new one sized from the aggregated value is
                // created only when none exists yet.
                if (debugValue == null)
                {
                    debugValue = GetNewCalcDebugValue();
                }
                if (debugValue == null)
                {
                    result = false;
                }
                else
                {
                    if (useCalcValueForOutputString)
                    {
                        SetValueToCalcDebugValue(debugValue, m_CalcValue);
                    }
                    else if (formatingOfAggregatedDebugValueNeedsDecorating)
                    {
                        SetValueToCalcDebugValue(debugValue, AggregatedDebugValue);
                    }
                    // SetValueToCalcDebugValue may replace m_CalcDebugValue with a larger 2-byte
                    // value. The helper just loaded is then disposed, and the replacement is used
                    // for rendering.
                    if (m_CalcDebugValue != null && m_CalcDebugValue != debugValue)
                    {
                        debugValue.Dispose();
                        debugValue = m_CalcDebugValue;
                    }
                    SetFormatingToDebugValue(debugValue);
                    // The helper used for rendering is kept, so it is reused on the next call and
                    // disposed with this object.
                    outputStringGenerator = (m_CalcDebugValue = debugValue);
                }
            }
            else if (AggregatedDebugValue != null)
            {
                outputStringGenerator = AggregatedDebugValue;
            }
            if (outputStringGenerator != null)
            {
                outputString = outputStringGenerator.OutputString;
                outputFormatValid = outputStringGenerator.OutputFormatValid;
                /* fallback format was used */
                if (FallbackFormatingHexWasUsedToGenerateOutputString(outputStringGenerator))
                {
                    // When the renderer fell back to hex because its own format was invalid, the
                    // string is rebuilt on the helper with an explicit hex format. The validity
                    // flag read above is kept.
                    outputString = CreateProperHexFormatedOutputString(outputStringGenerator);
                }

                result = true;
            }
            return result;
        }

        /// <summary>
        /// Loads the renderer's value into the helper debug value and applies the normal formatting
        /// before switching to the hex format, so the hex format wins while the data type from
        /// SetFormatingToDebugValue stays. Returns an empty string when no helper can be created.
        /// </summary>
        private string CreateProperHexFormatedOutputString(Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugValue outputStringGenerator)
        {
            string result = string.Empty;
            if (outputStringGenerator != null)
            {
                IDebugValue calcDebugValue = m_CalcDebugValue;
                if (calcDebugValue == null)
                {
                    calcDebugValue = GetNewCalcDebugValue();
                }
                if (calcDebugValue != null)
                {
                    SetValueToCalcDebugValue(calcDebugValue, outputStringGenerator);
                    if (m_CalcDebugValue != null && m_CalcDebugValue != calcDebugValue)
                    {
                        calcDebugValue.Dispose();
                        calcDebugValue = m_CalcDebugValue;
                    }
                    SetFormatingToDebugValue(calcDebugValue);
                    // Applied last so it overrides the format chosen by SetFormatingToDebugValue.
                    SetOutputFormatingToHexadecimal(calcDebugValue);
                    m_CalcDebugValue = calcDebugValue;
                    result = calcDebugValue.OutputString;
                }
            }
            return result;
        }

        /// <summary>
        /// Detects the fallback from its result alone: the format is reported invalid, the value
        /// has at most 8 bytes, and the string has the "16#" prefix.
        /// </summary>
        private static bool FallbackFormatingHexWasUsedToGenerateOutputString(IDebugValue outputStringGenerator)
        {
            if (outputStringGenerator == null)
            {
                return false;
            }
            return !outputStringGenerator.OutputFormatValid && outputStringGenerator.RawValueByteBuffer != null && outputStringGenerator.RawValueByteBuffer.Length <= 8 && outputStringGenerator.OutputString.StartsWith("16#");
        }

        /// <summary>
        /// Precedence for the helper's type and format. The aggregated type and format are used
        /// when there is no type override or the types agree. Otherwise the override type is used
        /// with its default format from the definitions. Then an explicit or default format
        /// override replaces the format. The type override is applied last, so it is the type the
        /// helper ends with.
        /// </summary>
        private void SetFormatingToDebugValue(IDebugValue debugValueToSet)
        {
            IDebugValue aggregatedDebugValue = AggregatedDebugValue;
            TypeClass? calcOperandType = m_CalcOperandType;
            if (aggregatedDebugValue != null && (!calcOperandType.HasValue || aggregatedDebugValue.DataType == calcOperandType.Value))
            {
                debugValueToSet.OutputFormat = aggregatedDebugValue.OutputFormat;
                debugValueToSet.DataType = aggregatedDebugValue.DataType;
            }
            else if (calcOperandType.HasValue)
            {
                debugValueToSet.DataType = calcOperandType.Value;
                debugValueToSet.OutputFormat = DebugDataAddressFormatDefinitions.GetDefaultFormat(calcOperandType.Value);
            }
            if (m_CalcOutputFormat.HasValue || m_DefaultOutputFormat.HasValue)
            {
                if (m_CalcOutputFormat.HasValue)
                {
                    debugValueToSet.OutputFormat = m_CalcOutputFormat.Value;
                }
                else
                {
                    // Used only when there is a default override and no explicit one. This reads
                    // DefaultFormat, which returns m_DefaultOutputFormat in that case.
                    debugValueToSet.OutputFormat = DefaultFormat;
                }
            }
            if (calcOperandType.HasValue)
            {
                debugValueToSet.DataType = calcOperandType.Value;
            }
        }

        /// <summary>
        /// The caller detects the possible replacement of the helper by comparing m_CalcDebugValue
        /// with the value it passed in.
        /// </summary>
        private void SetValueToCalcDebugValue(IDebugValue calcDebugValue, long? calcValue)
        {
            // Only buffers of 1, 2, 4 or at least 8 bytes are written. A value above 255 for a
            // 1-byte buffer gets a new 2-byte value, which is stored as the helper debug value.
            if (calcDebugValue != null && calcDebugValue.RawValueByteBuffer != null && calcValue.HasValue && (calcDebugValue.RawValueByteBuffer.Length == 1 || calcDebugValue.RawValueByteBuffer.Length == 2 || calcDebugValue.RawValueByteBuffer.Length == 4 || calcDebugValue.RawValueByteBuffer.Length >= 8))
            {
                if (calcDebugValue.RawValueByteBuffer.Length == 1 && calcValue.Value > 255)
                {
                    calcDebugValue = DependencyResolver.CreateNewDebugValueFromDebugDevice(new byte[2], Mnemonic);
                    m_CalcDebugValue = calcDebugValue;
                }
                calcDebugValue.RawValueInteger64 = calcValue.Value;
            }
        }

        /// <summary>
        /// Copies a source value into the helper. Buffers of up to 8 bytes go through
        /// RawValueInteger64, and larger buffers are copied byte by byte. Buffer lengths of 3, 5, 6
        /// or 7 are skipped, just as in the overload for a calculated value.
        /// </summary>
        private void SetValueToCalcDebugValue(IDebugValue calcDebugValue, IDebugValue sourceDebugValue)
        {
            if (calcDebugValue!=null && calcDebugValue.RawValueByteBuffer!=null && sourceDebugValue!=null)
            {
                if (calcDebugValue.RawValueByteBuffer.Length == 1 || calcDebugValue.RawValueByteBuffer.Length == 2 || calcDebugValue.RawValueByteBuffer.Length == 4 || calcDebugValue.RawValueByteBuffer.Length >= 8)
                {
                    // Growth is keyed on the calculated value, not on the source value, so a large
                    // source value in a 1-byte helper is not widened here.
                    if (calcDebugValue.RawValueByteBuffer.Length == 1 && m_CalcValue.HasValue && m_CalcValue.Value > 255)
                    {
                        calcDebugValue = DependencyResolver.CreateNewDebugValueFromDebugDevice(new byte[2], m_Mnemonic);
                        m_CalcDebugValue = calcDebugValue;
                    }
                    if (calcDebugValue.RawValueByteBuffer.Length <= 8)
                    {
                        calcDebugValue.RawValueInteger64 = sourceDebugValue.RawValueInteger64;
                    }
                    else
                    {
                        // Copies exactly the helper's length, so the source buffer must be
                        // non-null and at least that long, or Array.Copy throws.
                        Array.Copy(sourceDebugValue.RawValueByteBuffer, calcDebugValue.RawValueByteBuffer, calcDebugValue.RawValueByteBuffer.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Sizes the new helper's buffer from the first available source: the aggregated buffer
        /// length, the bit size of the address type, the bit size of the value type, or else 8
        /// bytes. The helper also gets a fresh data address whose type is taken from the aggregated
        /// value.
        /// </summary>
        private IDebugValue GetNewCalcDebugValue()
        {
            IDebugValue result;
            int bufferLength;
            if (AggregatedDebugValue != null && AggregatedDebugValue.RawValueByteBuffer != null && AggregatedDebugValue.RawValueByteBuffer.Length != 0)
            {
                bufferLength = AggregatedDebugValue.RawValueByteBuffer.Length;
            }
            else if (AggregatedDebugValue != null && AggregatedDebugValue.DataAddress != null && AggregatedDebugValue.DataAddress.DataType != TypeClass.Unknown)
            {
                uint addressBitSize = AggregatedDebugValue.DataAddress.DataType.TypeToBitsize();
                // Rounds bits up to whole bytes. 16 bits gives 2, 12 bits gives 1 + 1 = 2, and 1
                // bit gives 0 + 1 = 1.
                bufferLength = (int)(addressBitSize / 8u) + ((addressBitSize % 8u != 0u) ? 1 : 0);
            }
            else if (AggregatedDebugValue != null && AggregatedDebugValue.DataType!=TypeClass.Unknown)
            {
                uint valueBitSize = AggregatedDebugValue.DataType.TypeToBitsize();
                bufferLength = (int)(valueBitSize / 8u) + ((valueBitSize % 8u != 0u) ? 1 : 0);
            }
            else
            {
                bufferLength = 8;
            }
            result = DependencyResolver.CreateNewDebugValueFromDebugDevice(new byte[bufferLength],m_Mnemonic);
            // The cast in the next line assumes the resolver returns an IDebugValueForSTL. Any
            // other type throws InvalidCastException.
            if (result!=null)
            {
                ((IDebugValueForSTL)result).DataAddress = DependencyResolver.GetNewDebugDataAddress();
                if (AggregatedDebugValue!=null)
                {
                    // For an aggregated value of this class, its DataType is used, which includes
                    // its own type override.
                    if (AggregatedDebugValue is IDebugValueForSTL)
                    {
                        result.DataAddress.DataType = AggregatedDebugValue.DataType;
                    }
                     else if (AggregatedDebugValue is DebugValueForRecalculation)
                    {
                        result.DataAddress.DataType = ( (DebugValueForRecalculation)AggregatedDebugValue ).DataType;
                    }
                    result.DataAddress.DefaultFormat = Format.Invalid;
                    // Side effect on the aggregated value: both its default format and its output
                    // format are set to the helper's default format.
                    AggregatedDebugValue.OutputFormat = (AggregatedDebugValue.DefaultFormat = result.DefaultFormat);
                }
            }
            return result;
        }

        /// <summary>
        /// True when an explicit format differs from the aggregated value's format, or a type
        /// override differs from its type. Always false without an aggregated value.
        /// </summary>
        private bool FormatingOfAggregatedDebugValueNeedsDecorating()
        {
            return AggregatedDebugValue != null && ((m_CalcOutputFormat.HasValue && AggregatedDebugValue.OutputFormat != m_CalcOutputFormat.Value) || (m_CalcOperandType.HasValue && !(AggregatedDebugValue.DataType == m_CalcOperandType.Value)));
        }

        private bool UseCalcValueForOutputString()
        {
            return m_CalcValue.HasValue;
        }

        private void Init()
        {
            m_CalcFlags = null;
            m_CalcAge = null;
            m_CalcValue = null;
            m_NegatedResult = false;
        }

        /// <summary>
        /// Only the BIT_B_S7 and STRING_S7 formats produce a stored list, taken from the
        /// definitions for Bit or String. Any other format, or an empty lookup, clears the stored
        /// list so PossibleFormatList falls back to its type and address lookups.
        /// </summary>
        private void SetPossibleFormatList(Format format)
        {
            IList<Format> formatList = null;
            if (format != Format.BIT_B_S7)
            {
                if (format == Format.STRING_S7)
                {
                    formatList = DebugDataAddressFormatDefinitions.GetPossibleFormatList(TypeClass.String);
                }
            }
            else
            {
                formatList = DebugDataAddressFormatDefinitions.GetPossibleFormatList(TypeClass.Bit);
            }
            if (formatList == null || formatList.Count == 0)
            {
                m_PossibleFormatList = null;
                return;
            }
            m_PossibleFormatList = formatList;
        }

        /// <summary>
        /// Determines the age and its Source.
        /// If m_CalcAge is set, Age is calculated age with a source of calculated.
        /// Otherwise the Age of the aggregatedDebugValue will be used with Source PLC
        /// </summary>
        protected virtual void GetAgeAndAgeSource(out int age, out DebugValueForRecalculationDataSource ageSource)
        {
            // Defaults of -1 and None cover the case with neither an override nor an aggregated
            // value.
            age = -1;
            ageSource = DebugValueForRecalculationDataSource.None;
            if (m_CalcAge.HasValue)
            {
                age = m_CalcAge.Value;
                ageSource = DebugValueForRecalculationDataSource.Calculated;
            }
            else if (AggregatedDebugValue != null)
            {
                age = AggregatedDebugValue.Age;
                ageSource = DebugValueForRecalculationDataSource.PLC;
            }
        }

        /// <summary>
        /// Sets only the override. Unlike SetCalcValue, it leaves flags, value and the helper debug
        /// value untouched.
        /// </summary>
        protected virtual void SetAge(int age)
        {
            m_CalcAge = age;
        }

        /// <summary>
        /// Builds a single diagnostic line such as "Out = 12, In = ..., Format = ..., OutputValid =
        /// True, Age = 0, Flags = ...". The UId part is added only when it is nonzero, followed by
        /// the runtime type name in braces.
        /// </summary>
        public override string ToString()
        {
            string text = string.Format("Out = {0}, ", (OutputString != null) ? OutputString : "NULL");
            if (InputValue != null)
            {
                text += string.Format("In = {0}, ", InputValue.Display());
            }
            text += string.Format("Format = {0}, OutputValid = {1}, Age = {2}, Flags = {3}", OutputFormat, OutputFormatValid, Age, JobFlags);
            if (UId != 0)
            {
                text = text + ", UId = " + UId.ToString();
            }
            text = text + ", {" + GetType()?.ToString() + "}";
            return text;
        }

        /// <summary>
        /// Clears the calculated flags, age, value and output string, and drops the snapshot
        /// without restoring it. The format, default-format and type overrides, the negation flag
        /// and the helper debug value are kept.
        /// </summary>
        internal virtual void Reset()
        {
            m_CalcAge = null;
            m_CalcFlags = null;
            m_CalcValue = null;
            m_CalcOutputString = null;
            m_CachePLCDebugValuesHelper = null;
        }

        /// <summary>
        /// Copies the other value's 64-bit raw value, age and flags as overrides. Its status is not
        /// checked, so an invalid source still provides values, and CalcStatusValid then judges
        /// them.
        /// </summary>
        public virtual void SetCalcValue(IDebugValue debugValue)
        {
            if (debugValue == null)
            {
                throw new ArgumentNullException("debugValue");
            }
            SetCalcValue(debugValue.RawValueInteger64, debugValue.Age, debugValue.JobFlags);
        }

        public void SetCalcValue(int value, int age, DebugValueJobFlags flags)
        {
            SetCalcValue((long)value, age, flags);
        }

        /// <summary>
        /// Sets all three overrides together, so StatusValid is decided by CalcStatusValid. It also
        /// disposes the helper debug value, so the next render creates one sized from the
        /// aggregated value again.
        /// </summary>
        public void SetCalcValue(long value, int age, DebugValueJobFlags flags)
        {
            m_CalcValue = value;
            m_CalcAge = age;
            m_CalcFlags = flags;
            m_CalcDebugValue?.Dispose();
            m_CalcDebugValue = null;
        }

        /// <summary>
        /// Goes through the OutputFormat setter, so the format also reaches the aggregated value
        /// and refreshes any snapshot. The possible format list is derived from the effective
        /// format read back afterwards.
        /// </summary>
        public void SetFormat(Format currentFormat, Format defaultFormat)
        {
            OutputFormat = currentFormat;
            m_DefaultOutputFormat = defaultFormat;
            SetPossibleFormatList(OutputFormat);
        }

        /// <summary>
        /// Takes no snapshot while the status is invalid. Each call builds a new helper, and a
        /// previous snapshot is replaced without being undone.
        /// </summary>
        public void CachePLCValuesForEditor()
        {
            if (StatusValid)
            {
                m_CachePLCDebugValuesHelper = new CachePLCDebugValuesForEditorHelper(this);
                m_CachePLCDebugValuesHelper.Cache();
            }
        }

        /// <summary>
        /// Returns whether a snapshot existed, so callers can take it again after changing
        /// formatting.
        /// </summary>
        private bool UndoCachingOfPLCValuesForEditor()
        {
            bool result = false;
            if (m_CachePLCDebugValuesHelper != null)
            {
                m_CachePLCDebugValuesHelper.UndoCacheing();
                m_CachePLCDebugValuesHelper = null;
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Returns false, with the format marked invalid, when no output string could be produced.
        /// </summary>
        public bool TryGetOutputFormatValid(out bool outputFormatIsValid)
        {
            bool result = true;
            string value;
            if (!TryGetOutputString(out value, out outputFormatIsValid))
            {
                outputFormatIsValid = false;
                result = false;
            }
            return result;
        }

        #region IDebugValue Members

        /// <summary>
        /// Reports false and 0 without an aggregated value, instead of throwing like ChangeCounter
        /// does.
        /// </summary>
        public virtual bool TryGetChangeCounter(out int changeCounter)
        {
            bool result = false;
            changeCounter = 0;
            if (AggregatedDebugValue != null)
            {
                result = true;
                changeCounter = AggregatedDebugValue.ChangeCounter;
            }
            return result;
        }

        public AppendJobResult AppendJob(IDebugJob job, out ModifyCollision[] collisions)
        {
            if (AggregatedDebugValue != null)
            {
                return AggregatedDebugValue.AppendJob(job, out collisions);
            }
            throw new DebugValueForRecalculationException();
        }

        public bool AttachDataAddress(IDebugDataAddress address)
        {
            if (AggregatedDebugValue != null)
            {
                return AggregatedDebugValue.AttachDataAddress(address);
            }
            throw new DebugValueForRecalculationException();
        }

        /// <summary>
        /// Diese Methode bietet die Möglichkeit Wertänderungen zu erkennen. Es kann
        /// daher verwendet werden um z.B. ohne die Werte rauszulesen für einen Eintrag
        /// in einer Überwachungstabelle festzustellen ob ein neuer Wert vorliegt.
        /// 
        /// Der Rückgabewert verändert sich nur, wenn ein neuer Wert eingetroffen ist. Der 
        /// Wert erhöht sich bei jedem Wertwechsel um mindestens eins.
        /// </summary>
        public int ChangeCounter
        {
            get
            {
                int changeCounter;
                if (!TryGetChangeCounter(out changeCounter))
                {
                    throw new DebugValueForRecalculationException();
                }
                return changeCounter;
            }
        }

        /// <summary>
        /// Without an aggregated value, this throws NotImplementedException rather than
        /// DebugValueForRecalculationException.
        /// </summary>
        public int CompareValues(IDebugValue value)
        {
            if (AggregatedDebugValue != null)
            {
                return AggregatedDebugValue.CompareValues(value);
            }
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// There is no local address. Without an aggregated value it is null, which also turns off
        /// negation in the raw value getters.
        /// </summary>
        public virtual IDebugDataAddress DataAddress
        {
            get
            {
                if (AggregatedDebugValue != null)
                {
                    return AggregatedDebugValue.DataAddress;
                }
                return null;
            }
        }

        public bool DetachJob()
        {
            if (AggregatedDebugValue != null)
            {
                return AggregatedDebugValue.DetachJob();
            }
            throw new DebugValueForRecalculationException();
        }

        public virtual IConstant InputValue
        {
            get
            {
                if (AggregatedDebugValue != null)
                {
                    return AggregatedDebugValue.InputValue;
                }
                throw new DebugValueForRecalculationException();
            }
            set
            {
                if (AggregatedDebugValue != null)
                {
                    AggregatedDebugValue.InputValue = value;
                    return;
                }
                throw new DebugValueForRecalculationException();
            }
        }

        /// <summary>
        /// Fixed at false for this class.
        /// </summary>
        public virtual bool StatusValidIfNoOR
        {
            get { return false; }
        }

        public void InvalidateJobFlag()
        {
            if (AggregatedDebugValue != null)
            {
                AggregatedDebugValue.InvalidateJobFlag();
                return;
            }
            throw new DebugValueForRecalculationException();
        }

        public IMessageCell IsFitForDataAddress(IDebugDataAddress address)
        {
            if (AggregatedDebugValue != null)
            {
                return AggregatedDebugValue.IsFitForDataAddress(address);
            }
            throw new DebugValueForRecalculationException();
        }

        /// <summary>
        /// The setter also pushes the mnemonic to the aggregated value. Helper debug values created
        /// later use the stored mnemonic.
        /// </summary>
        public Mnemonic Mnemonic
        {
            get
            {
                return m_Mnemonic;
            }
            set
            {
                m_Mnemonic = value;
                if (AggregatedDebugValue != null)
                {
                    AggregatedDebugValue.Mnemonic = value;
                }
            }
        }

        /// <summary>
        /// Precedence: explicit format, then default override, then the aggregated format, and
        /// Format.Invalid when none of these exists.
        /// </summary>
        public virtual Format OutputFormat
        {
            get
            {
                if (m_CalcOutputFormat.HasValue)
                {
                    return m_CalcOutputFormat.Value;
                }
                if (m_DefaultOutputFormat.HasValue)
                {
                    return m_DefaultOutputFormat.Value;
                }
                if (AggregatedDebugValue != null)
                {
                    return AggregatedDebugValue.OutputFormat;
                }
                return Format.Invalid;
            }
            set
            {
                // The snapshot pins the output string. It is undone before the change and taken
                // again afterwards, so the pinned string is rendered with the new format instead
                // of keeping the old text.
                bool snapshotExisted = UndoCachingOfPLCValuesForEditor();
                if (AggregatedDebugValue != null)
                {
                    AggregatedDebugValue.OutputFormat = value;
                }
                m_CalcOutputFormat = value;
                if (snapshotExisted)
                {
                    CachePLCValuesForEditor();
                }
            }
        }

        /// <summary>
        /// No local storage. The getter reads the aggregated flags or returns None, and the setter
        /// only forwards, with the same snapshot undo and redo as OutputFormat.
        /// </summary>
        FormatFlags IDebugValue.OutputFormatFlags
        {
            get
            {
                if (m_AggregatedDebugValue != null)
                {
                    return m_AggregatedDebugValue.OutputFormatFlags;
                }
                return FormatFlags.None;
            }
            set
            {
                bool snapshotExisted = UndoCachingOfPLCValuesForEditor();
                if (AggregatedDebugValue != null)
                {
                    AggregatedDebugValue.OutputFormatFlags = value;
                }
                if (snapshotExisted)
                {
                    CachePLCValuesForEditor();
                }
            }
        }

        /// <summary>
        /// Runs a full output-string render to learn the validity, so reading it can have the side
        /// effects of TryGetOutputStringInternal.
        /// </summary>
        public bool OutputFormatValid
        {
            get
            {
                bool outputFormatIsValid;
                if (!TryGetOutputFormatValid(out outputFormatIsValid))
                {
                    outputFormatIsValid = false;
                }
                return outputFormatIsValid;
            }
        }

        /// <summary>
        /// Fixed message text, returned as a string literal on every read.
        /// </summary>
        public static string DIFFERENT_AGES_IN_DEBUG_VALUE
        {
            get
            {
                return "Different Ages in DebugValue.";
            }
        }

        /// <summary>
        /// Berechnung des Stringes aus RawValue mit <see cref="OutputFormat"/>.
        /// </summary>
        public string OutputString
        {
            get
            {
                string result;
                bool outputFormatValid;
                if (!TryGetOutputString(out result, out outputFormatValid))
                {
                    result = string.Empty;
                }
                return result;
            }
            set
            {
                m_CalcOutputString = value;
            }
        }

        /// <summary>
        /// Returns a new empty array while the status is invalid. Otherwise it returns the
        /// aggregated buffer, not the calculated value or a negated form of it.
        /// </summary>
        public virtual byte[] RawValueByteBuffer
        {
            get
            {
                if (!StatusValid)
                {
                    return new byte[0];
                }
                if (AggregatedDebugValue != null)
                {
                    return AggregatedDebugValue.RawValueByteBuffer;
                }
                throw new DebugValueForRecalculationException();
            }
            set
            {
                if (AggregatedDebugValue != null)
                {
                    AggregatedDebugValue.RawValueByteBuffer = value;
                    return;
                }
                throw new DebugValueForRecalculationException();
            }
        }

        /// <summary>
        /// Like RawValueByteBuffer, this ignores the value override and negation and reads straight
        /// from the aggregated value.
        /// </summary>
        public virtual double RawValueDouble
        {
            get
            {
                if (!StatusValid)
                {
                    return 0.0;
                }
                if (AggregatedDebugValue != null)
                {
                    return AggregatedDebugValue.RawValueDouble;
                }
                throw new DebugValueForRecalculationException();
            }
            set
            {
                if (AggregatedDebugValue != null)
                {
                    AggregatedDebugValue.RawValueDouble = value;
                    return;
                }
                throw new DebugValueForRecalculationException();
            }
        }

        /// <summary>
        /// A disposed value is never valid. With any calculated override, CalcStatusValid alone
        /// decides. Otherwise the aggregated value's status is used, and the result is false when
        /// there is no aggregated value.
        /// </summary>
        public virtual bool StatusValid
        {
            get
            {
                if (IsDisposed)
                {
                    return false;
                }
                if (m_CalcAge.HasValue || m_CalcFlags.HasValue || m_CalcValue.HasValue || m_CalcOutputString != null)
                {
                    return CalcStatusValid;
                }
                return AggregatedDebugValue != null && AggregatedDebugValue.StatusValid;
            }
        }

        public ISplTypeInfo SplTypeInfo { get; set; }

        /// <summary>
        /// Setting stores an override that is never cleared by Reset. There is no way to clear it
        /// other than assigning another type.
        /// </summary>
        public TypeClass DataType
        {
            get
            {
                if (m_CalcOperandType.HasValue)
                {
                    return m_CalcOperandType.Value;
                }
                if (AggregatedDebugValue != null)
                {
                    return AggregatedDebugValue.DataType;
                }
                return TypeClass.Unknown;
            }
            set
            {
                m_CalcOperandType = value;
            }
        }

        /// <summary>
        /// Forwards like RawValueDouble and returns the default struct while the status is invalid.
        /// </summary>
        public virtual S7DateLTime RawValueDateTimeLong
        {
            get
            {
                if (!StatusValid)
                {
                    return default(S7DateLTime);
                }
                if (AggregatedDebugValue != null)
                {
                    return AggregatedDebugValue.RawValueDateTimeLong;
                }
                throw new DebugValueForRecalculationException();
            }
            set
            {
                if (AggregatedDebugValue != null)
                {
                    AggregatedDebugValue.RawValueDateTimeLong = value;
                    return;
                }
                throw new DebugValueForRecalculationException();
            }
        }

        /// <summary>
        /// Uses the address default only when the address type matches the effective DataType,
        /// which may be overridden. Otherwise it looks the type up in the definitions.
        /// </summary>
        public virtual Format DefaultFormat
        {
            get
            {
                if (m_DefaultOutputFormat.HasValue)
                {
                    return m_DefaultOutputFormat.Value;
                }
                if (DataAddress != null && DataAddress.DataType == DataType)
                {
                    return DataAddress.DefaultFormat;
                }
                return DebugDataAddressFormatDefinitions.GetDefaultFormat(DataType);
            }
            set
            {
                m_DefaultOutputFormat = value;
            }
        }


        /// <summary>
        /// When the formatter is used, a new list is built on each read, so changes to the returned
        /// list are not kept.
        /// </summary>
        public virtual IList<Format> PossibleFormatList
        {
            get
            {
                if (m_PossibleFormatList != null)
                {
                    return m_PossibleFormatList;
                }
                if (DataType != TypeClass.Unknown)
                {
                    return m_DependencyResolver.ValueFormatter.GetPossibleFormatsForType(DataType).ToList<Format>();
                }
                if (DataAddress != null)
                {
                    return DataAddress.PossibleFormatList;
                }
                return null;
            }
            set
            {
                m_PossibleFormatList = value;
            }
        }

        /// <summary>
        /// Never returns null. Formats without a user-format mapping become Unknown and are
        /// filtered out.
        /// </summary>
        public IEnumerable<DebugValueUserFormat> PossibleUserFormatList
        {
            get
            {
                if (PossibleFormatList == null)
                {
                    return Enumerable.Empty<DebugValueUserFormat>();
                }
                return PossibleFormatList.Select((Format format) => format.ToUserFormat()).Where((DebugValueUserFormat format) => format != DebugValueUserFormat.Unknown);
            }
        }

        /// <summary>
        /// Goes through RawValueInteger, so validity and negation apply. An invalid status reads as
        /// false.
        /// </summary>
        public bool RawValueBoolean
        {
            get
            {
                return RawValueInteger != 0;
            }
        }

        public bool IsDisposed
        {
            get
            {
                return m_IsDisposed;
            }
        }

        /// <summary>
        /// Decimal, hex and floating point are applied only when they appear in
        /// PossibleUserFormatList. Otherwise the call does nothing. Unknown always resets to the
        /// default format.
        /// </summary>
        public void SetOutputUserFormat(DebugValueUserFormat newUserFormat)
        {
            switch (newUserFormat)
            {
                case DebugValueUserFormat.Decimal:
                    if (PossibleUserFormatList != null && PossibleUserFormatList.Contains(newUserFormat))
                    {
                        SetOutputFormatingToDecimal(this);
                    }
                    break;
                case DebugValueUserFormat.Hex:
                    if (PossibleUserFormatList != null && PossibleUserFormatList.Contains(newUserFormat))
                    {
                        SetOutputFormatingToHexadecimal(this);
                    }
                    break;
                case DebugValueUserFormat.FloatingPoint:
                    if (PossibleUserFormatList != null && PossibleUserFormatList.Contains(newUserFormat))
                    {
                        SetOutputFormatingToFloatingPoint(this);
                    }
                    break;
                case DebugValueUserFormat.Unknown:
                    SetOutputFormatingToDefault(this);
                    break;
            }
        }

        /// <summary>
        /// Returns this wrapper itself rather than the aggregated value.
        /// </summary>
        IDebugValue IDebugValueSTX.DebugValueForRegisterTaskCard
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Calling it again does nothing. Only the owned helper debug value is disposed; the
        /// aggregated value is not.
        /// </summary>
        public void Dispose()
        {
            if (m_IsDisposed)
            {
                return;
            }
            Dispose(cleanManagedResources: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// After this, StatusValid is false, so raw getters return zeros or empty buffers, and
        /// output strings are empty.
        /// </summary>
        protected virtual void Dispose(bool cleanManagedResources)
        {
            if (!m_IsDisposed)
            {
                m_CalcDebugValue?.Dispose();
                m_CalcDebugValue = null;
                m_IsDisposed = true;
            }
        }

        #endregion

        #region IDebugValueRecalculatableV12_0 Members
        /// <summary>
        /// Same as SetCalcValue(IDebugValue), but takes the V12_0 interface.
        /// </summary>
        void IDebugValueRecalculateableV12_0.SetCalcValue(IDebugValueRecalculateableV12_0 debugValue)
        {
            if (debugValue == null)
            {
                throw new ArgumentNullException("debugValue");
            }
            SetCalcValue(debugValue.RawValueInteger64, debugValue.Age, debugValue.JobFlags);
        }

        void IDebugValueRecalculateableV12_0.Reset()
        {
            Reset();
        }

        int IDebugValueRecalculateableV12_0.UId
        {
            get { return UId; }
            set { UId = value; }
        }

        /// <summary>
        /// Maps the current source onto the V12_0 enum by case. Any value not listed maps to None.
        /// </summary>
        DebugValueFldDataSourceV12_0 IDebugValueRecalculateableV12_0.DataSource
        {
            get
            {
                switch (DataSource)
                {
                    case DebugValueForRecalculationDataSource.Calculated:
                        return DebugValueFldDataSourceV12_0.Calculated;
                    case DebugValueForRecalculationDataSource.PLC:
                        return DebugValueFldDataSourceV12_0.PLC;
                    default:
                        return DebugValueFldDataSourceV12_0.None;
                }
            }
        }

        /// <summary>
        /// Same mapping as DataSource, applied to the age source.
        /// </summary>
        DebugValueFldDataSourceV12_0 IDebugValueRecalculateableV12_0.AgeSource
        {
            get
            {
                switch (AgeSource)
                {
                    case DebugValueForRecalculationDataSource.Calculated:
                        return DebugValueFldDataSourceV12_0.Calculated;
                    case DebugValueForRecalculationDataSource.PLC:
                        return DebugValueFldDataSourceV12_0.PLC;
                    default:
                        return DebugValueFldDataSourceV12_0.None;
                }
            }
        }
        #endregion
    }
}
