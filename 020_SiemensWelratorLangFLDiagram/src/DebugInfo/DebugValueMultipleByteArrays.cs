/*
 * Combines several child debug values into one value. The combined bytes come from a cached
 * buffer, from a value stored through SetCalcValue, or from the children. Children are packed into
 * fixed-width fields for HostDateTime and IecDateTime and are appended one after another for any
 * other format. Validity, age and job flags are taken from the children unless a calculated value
 * has been stored. Formatting is handed to a helper debug value created once from the combined
 * bytes, and RawValueInteger64 reads from it too. Reset and Dispose drop the helper and the byte
 * cache so that both are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// DebugValue to manage a debug value that has multiple bytearrays.
    /// </summary>
    internal class DebugValueMultipleByteArrays : DebugValueForRecalculation
    {
        #region Constructors

        public DebugValueMultipleByteArrays(IDebugValueDependencyResolver dependencyResolver)
            : base(dependencyResolver)
        {
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// The array is stored as given; setting it clears neither the byte cache nor the
        /// formatting helper.
        /// </summary>
        public IDebugValue[] DebugValueData
        {
            get { return m_DebugValueData; }
            set { m_DebugValueData = value; }
        }

        /// <summary>
        /// A calculated status wins; otherwise a null or empty array, or any null or invalid child,
        /// makes the value invalid.
        /// </summary>
        public override bool StatusValid
        {
            get
            {
                if (CalcStatusValid)
                {
                    return true;
                }
                else if (DebugValueData == null || DebugValueData.Length == 0)
                {
                    return false;
                }

                for (var i = 0; i < DebugValueData.Length; i++)
                {
                    if (DebugValueData[i] == null)
                    {
                        return false;
                    }
                    if (!DebugValueData[i].StatusValid)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Stores a copy of the bytes plus the age and flags as the calculated result, and clears
        /// CalcDebugValue so that no integer stored earlier is used.
        /// </summary>
        public void SetCalcValue(byte[] byteData, int age, DebugValueJobFlags flags)
        {
            m_RawValueByteBuffer = new List<byte>(byteData);
            CalcAge = age;
            CalcDebugValue = null;
            CalcFlags = flags;
        }

        /// <summary>
        /// Returns null while invalid; otherwise returns a copy of the cached bytes or builds the
        /// cache from the children first.
        /// </summary>
        public override byte[] RawValueByteBuffer
        {
            get
            {
                if (!StatusValid)
                {
                    return null;
                }

                // An empty cache counts as missing and is rebuilt from the children on every read.
                if (m_RawValueByteBuffer != null && m_RawValueByteBuffer.Count > 0)
                {
                    return m_RawValueByteBuffer.ToArray();
                }
                else if (DebugValueData != null && DebugValueData.Length > 0)
                {
                    m_RawValueByteBuffer = new List<byte>();

                    // Packs child 0 as 16 bits and child 1 as 32 bits, big-endian; for example,
                    // 0x1234 and 0x00010002 give the bytes 12 34 00 01 00 02. At least two
                    // children are needed.
                    if (OutputFormat == Format.HostDateTime)
                    {
                        m_RawValueByteBuffer.Add((byte)(DebugValueData[0].RawValueInteger >> 8));
                        m_RawValueByteBuffer.Add((byte)(DebugValueData[0].RawValueInteger));

                        m_RawValueByteBuffer.Add((byte)(DebugValueData[1].RawValueInteger >> 24));
                        m_RawValueByteBuffer.Add((byte)(DebugValueData[1].RawValueInteger >> 16));
                        m_RawValueByteBuffer.Add((byte)(DebugValueData[1].RawValueInteger >> 8));
                        m_RawValueByteBuffer.Add((byte)(DebugValueData[1].RawValueInteger));
                    }
                    else if (OutputFormat == Format.IecDateTime)
                    {
                        // Four children give three 16-bit fields and one 32-bit field, 10 bytes in
                        // all.
                        if (DebugValueData.Length == 4)
                        {
                            m_RawValueByteBuffer.Add((byte)(DebugValueData[0].RawValueInteger >> 8));
                            m_RawValueByteBuffer.Add((byte)(DebugValueData[0].RawValueInteger));

                            m_RawValueByteBuffer.Add((byte)(DebugValueData[1].RawValueInteger >> 8));
                            m_RawValueByteBuffer.Add((byte)(DebugValueData[1].RawValueInteger));

                            m_RawValueByteBuffer.Add((byte)(DebugValueData[2].RawValueInteger >> 8));
                            m_RawValueByteBuffer.Add((byte)(DebugValueData[2].RawValueInteger));

                            m_RawValueByteBuffer.Add((byte)(DebugValueData[3].RawValueInteger >> 24));
                            m_RawValueByteBuffer.Add((byte)(DebugValueData[3].RawValueInteger >> 16));
                            m_RawValueByteBuffer.Add((byte)(DebugValueData[3].RawValueInteger >> 8));
                            m_RawValueByteBuffer.Add((byte)(DebugValueData[3].RawValueInteger));
                        }
                        else if (DebugValueData.Length == 3)
                        {
                            m_RawValueByteBuffer.Add((byte)(DebugValueData[0].RawValueInteger >> 24));
                            m_RawValueByteBuffer.Add((byte)(DebugValueData[0].RawValueInteger >> 16));
                            m_RawValueByteBuffer.Add((byte)(DebugValueData[0].RawValueInteger >> 8));
                            m_RawValueByteBuffer.Add((byte)(DebugValueData[0].RawValueInteger));

                            m_RawValueByteBuffer.Add((byte)(DebugValueData[1].RawValueInteger >> 24));
                            m_RawValueByteBuffer.Add((byte)(DebugValueData[1].RawValueInteger >> 16));
                            m_RawValueByteBuffer.Add((byte)(DebugValueData[1].RawValueInteger >> 8));
                            m_RawValueByteBuffer.Add((byte)(DebugValueData[1].RawValueInteger));

                            m_RawValueByteBuffer.Add((byte)(DebugValueData[2].RawValueInteger >> 8));
                            m_RawValueByteBuffer.Add((byte)(DebugValueData[2].RawValueInteger));
                        }
                    }
                    else
                    {
                        // Appends each child's raw bytes in order; for example, children with
                        // bytes 01 02 and 03 give 01 02 03.
                        for (int iData = 0; iData < DebugValueData.Length; iData++)
                        {
                            for (int iByte = 0; iByte < DebugValueData[iData].RawValueByteBuffer.Length; iByte++)
                            {
                                m_RawValueByteBuffer.Add(DebugValueData[iData].RawValueByteBuffer[iByte]);
                            }
                        }
                    }
                    // Returning a copy keeps callers from changing the cache.
                    return m_RawValueByteBuffer.ToArray();
                }
                // Reached only when there is neither cached data nor any child.
                return null;
            }
            set
            {
                // A null value clears the cache, so the next read rebuilds the bytes from the
                // children.
                if (value == null)
                {
                    m_RawValueByteBuffer = null;
                }
                else
                {
                    m_RawValueByteBuffer = new List<byte>(value);
                }
            }
        }

        /// <summary>
        /// This value cannot be written as a constant; any assignment throws
        /// DebugValueMultipleByteArraysException.
        /// </summary>
        public override IConstant InputValue
        {
            get { return null; }
            set { throw new DebugValueMultipleByteArraysException(); }
        }

        #endregion Public Properties

        #region DebugValue-methods

        /// <summary>
        /// Creates the formatting helper once from the combined bytes and passes it the format
        /// flags, the output format and the data type. The mnemonic is passed along unless it is
        /// UserDefined, in which case null is passed. The helper is kept until Reset or Dispose, so
        /// changes to the bytes do not show before then. Returns false only when the helper could
        /// not be created.
        /// </summary>
        protected override bool TryGetOutputStringInternal(out string outputString, out bool outputFormatValid)
        {
            var retval = false;
            outputString = null;
            outputFormatValid = false;
            if (m_DebugValueFormating == null)
            {
                m_DebugValueFormating = DependencyResolver.CreateNewDebugValueFromDebugDevice(RawValueByteBuffer, Mnemonic == Mnemonic.UserDefined ? null : (Mnemonic?)Mnemonic);
                if (m_DebugValueFormating != null)
                {
                    m_DebugValueFormating.OutputFormatFlags = m_OutputFormatFlags;
                    m_DebugValueFormating.OutputFormat = m_OutputFormat;
                    m_DebugValueFormating.DataType = DataType;
                    // An undefined data type takes the children's type when all children share it;
                    // for example, three Int children make the helper format as Int.
                    if (DataType == TypeClass.Undef && m_DebugValueData.All(dv => { return dv.DataType == m_DebugValueData.First().DataType; }))
                    {
                        m_DebugValueFormating.DataType = m_DebugValueData.First().DataType;
                    }
                }
            }

            if (m_DebugValueFormating != null)
            {
                outputString = m_DebugValueFormating.OutputString;
                outputFormatValid = m_DebugValueFormating.OutputFormatValid;
                retval = true;
            }

            return retval;
        }

        #endregion DebugValue-methods

        #region Age

        /// <summary>
        /// A calculated age wins. Otherwise the result is the largest child age, and any negative
        /// child age gives -1 at once. Ages 3, 7 and 5 give 7, while 3 and -1 give -1. An empty or
        /// null child array throws DebugValueMultipleByteArraysException.
        /// </summary>
        protected override void GetAgeAndAgeSource(out int age, out DebugValueForRecalculationDataSource ageSource)
        {
            age = -1;
            ageSource = DebugValueForRecalculationDataSource.None;

            if (CalcAge.HasValue)
            {
                age = CalcAge.Value;
                ageSource = DebugValueForRecalculationDataSource.Calculated;
                return;
            }
            else if (DebugValueData == null || DebugValueData.Length == 0)
            {
                throw new DebugValueMultipleByteArraysException();
            }

            for (int i = 0; i < DebugValueData.Length; i++)
            {
                int newAge = DebugValueData[i].Age;
                if (newAge < 0)
                {
                    age = -1;
                    ageSource = DebugValueForRecalculationDataSource.PLC;
                    return;
                }
                else if (newAge < age)
                {
                    continue;
                }
                else
                {
                    age = newAge;
                    ageSource = DebugValueForRecalculationDataSource.PLC;
                }
            }
        }

        /// <summary>
        /// The age is stored as the calculated age, so it overrides the children's ages from now
        /// on.
        /// </summary>
        protected override void SetAge(int age)
        {
            CalcAge = age;
        }

        #endregion Age

        #region Format

        /// <summary>
        /// Uses the base default if it is defined. Otherwise, when the data type is undefined and
        /// every child has the same default format, that format is used. In any other case the
        /// format comes from a lookup by data type. The first child is read in every case where the
        /// base default is undefined.
        /// </summary>
        public override Format DefaultFormat
        {
            get
            {
                if (base.DefaultFormat != Format.Undefined)
                {
                    return base.DefaultFormat;
                }
                var calcFormat = m_DebugValueData.First().DefaultFormat;
                if (DataType == TypeClass.Undef && m_DebugValueData.All(dv => { return dv.DefaultFormat == calcFormat; }))
                {
                    return calcFormat;
                }

                return DebugDataAddressFormatDefinitions.GetDefaultFormat(DataType, OperandRange.NotDefinied);
            }
        }

        /// <summary>
        /// A calculated format wins over the stored one; the setter writes both, so the two agree
        /// until CalcOutputFormat is changed elsewhere.
        /// </summary>
        public override Format OutputFormat
        {
            get
            {
                if (CalcOutputFormat != null)
                {
                    return (Format)CalcOutputFormat;
                }
                return m_OutputFormat;
            }
            set
            {
                m_OutputFormat = value;
                CalcOutputFormat = value;
            }
        }

        #endregion Format

        #region DataAddress

        public override IDebugDataAddress DataAddress
        {
            get { return m_DataAddress; }
        }

        #endregion DataAddress

        #region Flags

        /// <summary>
        /// Calculated flags win. Otherwise the children's flags are combined with bitwise OR, so
        /// flags A and B give A|B. The combination is stored in CalcFlags, and later reads return
        /// it without looking at the children. With no children and no calculated flags, reading
        /// throws.
        /// </summary>
        public override DebugValueJobFlags JobFlags
        {
            get
            {
                DebugValueJobFlags result = 0;
                if (CalcFlags != null)
                {
                    result = (DebugValueJobFlags)CalcFlags;
                }
                else if (DebugValueData != null && DebugValueData.Length > 0)
                {
                    for (int i = 0; i < DebugValueData.Length; i++)
                    {
                        result |= DebugValueData[i].JobFlags;
                    }
                    CalcFlags = result;
                    return result;
                }
                else
                {
                    throw new DebugValueMultipleByteArraysException();
                }

                return result;
            }
            set
            {
                CalcFlags = value;
            }
        }

        #endregion Flags

        #region S7DateTime

        /// <summary>
        /// The getter truncates the 64-bit value to 32 bits; the setter stores the value as the
        /// calculated value.
        /// </summary>
        public override int RawValueInteger
        {
            get { return (int)RawValueInteger64; }
            set { CalcDebugValue = value; }
        }

        #endregion

        #region internal

        /// <summary>
        /// Starts from the calculated value, or 0 if there is none. A value read from the
        /// formatting helper replaces it when the helper's buffer is 1, 2, 4, or 8 or more bytes
        /// long. A 6-byte HostDateTime buffer therefore keeps the calculated value or 0.
        /// </summary>
        public override long RawValueInteger64
        {
            get
            {
                var debugValue = 0L;
                if (CalcDebugValue != null)
                {
                    // A value set through SetCalcValue is read here as a 64-bit value.
                    debugValue = Convert.ToInt64(CalcDebugValue);
                }
                if (m_DebugValueFormating == null)
                {
                    // The string is not used; the read is made for its effect on
                    // m_DebugValueFormating, which is checked next.
                    var output = OutputString;
                }
                if (m_DebugValueFormating != null)
                {
                    if (m_DebugValueFormating.RawValueByteBuffer.Length == 1
                            || m_DebugValueFormating.RawValueByteBuffer.Length == 2
                            || m_DebugValueFormating.RawValueByteBuffer.Length == 4
                            || m_DebugValueFormating.RawValueByteBuffer.Length >= 8)
                    {
                        debugValue = m_DebugValueFormating.RawValueInteger64;
                    }
                }

                return debugValue;
            }
            set
            {
                CalcDebugValue = value;
            }
        }

        #endregion

        #region Member

        private IDebugValue[] m_DebugValueData = null;
        /// <summary>
        /// The formatting helper is owned by this object and is disposed in Reset and Dispose.
        /// </summary>
        private IDebugValue m_DebugValueFormating = null;
        /// <summary>
        /// Caches the combined bytes; null or empty means they are rebuilt on the next read.
        /// </summary>
        private List<byte> m_RawValueByteBuffer = null;
        private Format m_OutputFormat = Format.Undefined;
        private IDebugDataAddress m_DataAddress = null;
        private FormatFlags m_OutputFormatFlags;

        #endregion Member

        /// <summary>
        /// Disposes the formatting helper and every non-null child, so this object owns its
        /// children once they are assigned.
        /// </summary>
        protected override void Dispose(bool cleanManagedResources)
        {
            base.Dispose(cleanManagedResources);

            if (m_DebugValueFormating != null)
            {
                m_DebugValueFormating.Dispose();
                m_DebugValueFormating = null;
            }

            if (m_DebugValueData != null)
            {
                foreach (var item in m_DebugValueData)
                {
                    item?.Dispose();
                }
                m_DebugValueData = null;
            }
        }

        #region RecalculateDebugValues-methods

        /// <summary>
        /// Resets the result and forces a recalculation of the debug value
        /// </summary>
        internal override void Reset()
        {
            // Dropping the helper and the byte cache makes the next read rebuild both from the
            // children.
            base.Reset();
            m_DebugValueFormating?.Dispose();
            m_DebugValueFormating = null;
            m_RawValueByteBuffer = null;

            if (m_DebugValueData != null)
            {
                foreach (var item in m_DebugValueData)
                {
                    // Only children that implement IDebugValueForSTL are reset; other children
                    // keep their state.
                    if (item is IDebugValueForSTL)
                    {
                        (item as IDebugValueForSTL).Reset();
                    }
                }
            }
        }

        /// <summary>
        /// Another DebugValueMultipleByteArrays is copied as bytes, age and flags; any other value
        /// is passed to the base as an integer with its age and flags. Null throws
        /// ArgumentNullException.
        /// </summary>
        public override void SetCalcValue(IDebugValue debugValue)
        {
            if (debugValue == null)
            {
                throw new ArgumentNullException(nameof(debugValue));
            }

            if (debugValue is DebugValueMultipleByteArrays)
            {
                SetCalcValue((debugValue as DebugValueMultipleByteArrays).RawValueByteBuffer, debugValue.Age, debugValue.JobFlags);
            }
            else
            {
                base.SetCalcValue(debugValue.RawValueInteger, debugValue.Age, debugValue.JobFlags);
            }
        }

        #endregion RecalculateDebugValues-methods
    }
}
