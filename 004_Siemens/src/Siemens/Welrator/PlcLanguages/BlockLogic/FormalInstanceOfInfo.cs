/*
 * Extends a formal parameter description with per-area instance data: sizes for the Cl, TsR and
 * TsV parts, and the classic, volatile and retain slot numbers. The sizes are plain values that
 * stay -1 until assigned. Each slot number is read once from the BlockSlotPointer of the memory
 * layout and then cached.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.NamedValueTypes;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.Expand;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class FormalInstanceOfInfo : FormalAccessInfo, IInstanceInfo
    {
        private int m_NativeLocaionTsR = -1;
        private int m_NativeLocationTsV = -1;
        private int m_NativeLocationTsC = -1;
        private int m_SizeInByteCl = -1;
        private int m_SizeInByteTsR = -1;
        private int m_SizeInByteTsV = -1;

        private int m_SignatureID;

        internal FormalInstanceOfInfo(IBlockParameterInfo blockParameterInfo)
            : base(blockParameterInfo)
        {
        }

        public int SizeInBytesCl
        {
            get { return m_SizeInByteCl; }
            set { m_SizeInByteCl = value; }
        }
        public int SizeInBytesTsR
        {
            get { return m_SizeInByteTsR; }
            set { m_SizeInByteTsR = value; }
        }
        public int SizeInBytesTsV
        {
            get { return m_SizeInByteTsV; }
            set { m_SizeInByteTsV = value; }
        }

        /// <summary>
        /// The memory layout must have a BlockSlotPointer, since it is dereferenced directly. The
        /// setter replaces the cached classic slot, and storing -1 makes the next read load it from
        /// the layout again.
        /// </summary>
        public override int NativeLocation
        {
            get
            {
                if (m_NativeLocationTsC == -1)
                {
                    m_NativeLocationTsC = GetMemoryLayout().BlockSlotPointer.ClassicSlotNumber;
                }
                return m_NativeLocationTsC;
            }
            set { m_NativeLocationTsC = value; }
        }
        /// <summary>
        /// Unlike NativeLocation, the volatile and retain slots have no setter and always come from
        /// the layout on first read.
        /// </summary>
        public int NativeLocationTsV
        {
            get
            {
                if (m_NativeLocationTsV == -1)
                {
                    m_NativeLocationTsV = GetMemoryLayout().BlockSlotPointer.VolatileSlotNumber;
                }
                return m_NativeLocationTsV;
            }
        }
        public int NativeLocaionTsR
        {
            get
            {
                if (m_NativeLocaionTsR == -1)
                {
                    m_NativeLocaionTsR = GetMemoryLayout().BlockSlotPointer.RetainSlotNumber;
                }
                return m_NativeLocaionTsR;
            }
        }

        /// <summary>
        /// A plain stored value that is 0 until assigned.
        /// </summary>
        public int SignatureID
        {
            get { return m_SignatureID; }
            set { m_SignatureID = value; }
        }
    }
}
