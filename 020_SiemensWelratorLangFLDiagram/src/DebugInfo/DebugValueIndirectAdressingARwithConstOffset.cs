/*
 * Builds a debug value that equals an online debug value plus a constant offset. The constructor
 * turns the constant into its own debug value and creates a zero-filled result value as wide as
 * the online value. Every getter first recomputes the sum in 64 bits into that result value and
 * then reads the result back in the requested form. Writes only reach the result value and are
 * replaced by the next read.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Implements a DebugValue for simple calculations. It means only to add the value of one debugValue with the value of a constant.
    /// </summary>
    internal class DebugValueIndirectAdressingARwithConstOffset : DebugValueForRecalculation
    {
        /// <summary>
        /// Throws ArgumentNullException for a null constant or online value, and
        /// DebugValueForRecalculationException when the resolver cannot create either helper value.
        /// </summary>
        public DebugValueIndirectAdressingARwithConstOffset(IDebugValueDependencyResolver dependencyResolver, IConstant constant, IDebugValue onlineValue) : base(dependencyResolver, onlineValue)
        {
            if (constant == null)
            {
                throw new ArgumentNullException(nameof(constant));
            }
            if (onlineValue == null)
            {
                throw new ArgumentNullException(nameof(onlineValue));
            }
            // The constant becomes a debug value so that its integer value can be read like the
            // online value.
            m_ConstValue = dependencyResolver.CreateNewDebugValueFromDebugDevice(constant);
            // The zero-filled buffer gives the result the same byte width as the online value.
            m_CalcValue = dependencyResolver.CreateNewDebugValueFromDebugDevice(new byte[onlineValue.RawValueByteBuffer.Length]);
            m_OnlineValue = onlineValue;

            if (m_ConstValue is null)
            {
                throw new DebugValueForRecalculationException("It is not possible to create the constvalue DebugValue.");
            }
            if (m_CalcValue is null)
            {
                throw new DebugValueForRecalculationException("It is not possible to create the calcvalue DebugValue.");
            }
        }

        /// <summary>
        /// Each getter below recomputes first, so it reflects the current online value; each setter
        /// writes to the result value only, and the next read overwrites that write.
        /// </summary>
        public override byte[] RawValueByteBuffer
        {
            get
            {
                CalcValue();
                return m_CalcValue.RawValueByteBuffer;
            }
            set { m_CalcValue.RawValueByteBuffer = value; }
        }

        public override double RawValueDouble
        {
            get
            {
                CalcValue();
                return m_CalcValue.RawValueDouble;
            }
            set { m_CalcValue.RawValueDouble = value; }
        }

        public override int RawValueInteger
        {
            get
            {
                CalcValue();
                return m_CalcValue.RawValueInteger;
            }
            set { m_CalcValue.RawValueInteger = value; }
        }

        public override long RawValueInteger64
        {
            get
            {
                CalcValue();
                return m_CalcValue.RawValueInteger64;
            }
            set { m_CalcValue.RawValueInteger64 = value; }
        }

        public override uint RawValueUnsignedInteger
        {
            get
            {
                CalcValue();
                return m_CalcValue.RawValueUnsignedInteger;
            }
            set { m_CalcValue.RawValueUnsignedInteger = value; }
        }

        public override ulong RawValueUnsignedInteger64
        {
            get
            {
                CalcValue();
                return m_CalcValue.RawValueUnsignedInteger64;
            }
            set { m_CalcValue.RawValueUnsignedInteger64 = value; }
        }

        public override S7DateLTime RawValueDateTimeLong
        {
            get
            {
                CalcValue();
                return m_CalcValue.RawValueDateTimeLong;
            }
            set { m_CalcValue.RawValueDateTimeLong = value; }
        }

        private readonly IDebugValue m_CalcValue;
        private readonly IDebugValue m_ConstValue;
        private readonly IDebugValue m_OnlineValue;

        /// <summary>
        /// Adds the two values as 64-bit integers; for example, an online value of 100 and a
        /// constant of 4 give 104.
        /// </summary>
        private void CalcValue()
        {
            long result = m_OnlineValue.RawValueInteger64 + m_ConstValue.RawValueInteger64;
            // The sum is also stored in CalcDebugValue so that the base class's formatting works
            // on the sum as well.
            CalcDebugValue = m_CalcValue.RawValueInteger64 = result;
        }

        protected override bool TryGetOutputStringInternal(out string outputString, out bool outputFormatValid)
        {
            // Recomputing here makes the output string show the current sum.
            CalcValue();
            return base.TryGetOutputStringInternal(out outputString, out outputFormatValid);
        }
    }
}
