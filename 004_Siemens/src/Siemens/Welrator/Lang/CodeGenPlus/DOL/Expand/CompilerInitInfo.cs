/*
 * Holds one constant as a data type tag plus a single 64-bit value, exposed through typed views
 * that each cast that value to their own width. Every setter writes the same field, so the last
 * write through any view decides what all views read. A static check lists which type classes may
 * be wrapped this way.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// This is a help class which is used by the compiler when a plus statement,
    /// which contains a constant has to be initialized.
    /// It provides general get-methods for all needed information.
    /// </summary>
    public class CompilerInitInfo : ICompilerInitInfo
    {
        /// <summary>
        /// This is the only storage behind every typed view. In an unchecked context the narrower
        /// getters keep only the low bits, e.g. a stored 300 reads as 44 through ByteValue.
        /// </summary>
        private Int64 m_Value;
        private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass m_DataType;

        public CompilerInitInfo(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type, Int64 value)
        {
            m_DataType = type;
            m_Value = value;
        }
        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass DataType
        {
            get { return m_DataType; }
            set { m_DataType = value; }
        }

        public SByte SIntValue
        {
            // The low byte is reinterpreted as signed, so a stored 200 reads back as -56.
            get { return (SByte)m_Value; }
            set { m_Value = value; }
        }

        public Byte USIntValue
        {
            get { return (Byte)m_Value; }
            set { m_Value = value; }
        }

        public Int32 IntValue
        {
            get { return (Int32)m_Value; }
            set { m_Value = value; }
        }

        public Byte ByteValue
        {
            get { return (Byte)m_Value; }
            set { m_Value = value; }
        }

        public UInt16 WordVal
        {
            get { return (UInt16)m_Value; }
            set { m_Value = value; }
        }

        public UInt32 DWordVal
        {
            get { return (UInt32)m_Value; }
            set { m_Value = value; }
        }

        public UInt16 UIntVal
        {
            get { return (UInt16)m_Value; }
            set { m_Value = value; }
        }

        public Int16 S7IntVal
        {
            get { return (Int16)m_Value; }
            set { m_Value = value; }
        }

        public Int64 LIntVal
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public UInt64 ULIntVal
        {
            get { return (UInt64)m_Value; }
            // Stored through a reinterpreting cast, so values above Int64.MaxValue show as
            // negative in LIntVal but round-trip unchanged through ULIntVal and LWordVal.
            set { m_Value = (Int64)value; }
        }

        public UInt64 LWordVal
        {
            get { return (UInt64)m_Value; }
            set { m_Value = (Int64)value; }
        }

        public Int32 DintVal
        {
            get { return (Int32)m_Value; }
            set { m_Value = value; }
        }

        public UInt32 UDintVal
        {
            get { return (UInt32)m_Value; }
            set { m_Value = value; }
        }

        /// <summary>
        /// Returns true if the other data types are supported
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static bool IsSupportedType(TypeClass dataType)
        {
            // Only these twelve type classes pass, and any other returns false. The transformer
            // then assigns no compiler constant to that operand.
            if ((dataType == TypeClass.BOOL)
            || (dataType == TypeClass.BYTE)
            || (dataType == TypeClass.CHAR)
            || (dataType == TypeClass.WORD)
            || (dataType == TypeClass.SINT)
            || (dataType == TypeClass.DWORD)
            || (dataType == TypeClass.INT)
            || (dataType == TypeClass.S7INT)
            || (dataType == TypeClass.USINT)
            || (dataType == TypeClass.UINT)
            || (dataType == TypeClass.DINT)
            || (dataType == TypeClass.UDINT))
            {
                return true;
            }
            return false;
        }
    }
}
