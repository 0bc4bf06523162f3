using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Communication
{
    /// <summary>
    /// Maps each member of a UDT to its bit offset in the communication data. The table is
    /// immutable once built.
    /// </summary>
    public class CommunicationUdtAddressMappingTable : ICommunicationUdtAddressMappingTable
    {
        readonly Dictionary<ICompileInterfaceMember, UInt32> m_Table;

        CommunicationUdtAddressMappingTable(Dictionary<ICompileInterfaceMember, UInt32> table)
        {
            m_Table = table;
        }

        public UInt32 GetBitOffset(ICompileInterfaceMember dataMemberName)
        {
            if (dataMemberName == null)
                throw new ArgumentNullException("dataMemberName");

            // Throws KeyNotFoundException for a member that did not come from this table's UDT.
            return m_Table[dataMemberName];
        }

        public UInt32 GetByteOffset(ICompileInterfaceMember dataMemberName)
        {
            if (dataMemberName == null)
                throw new ArgumentNullException("dataMemberName");

            // Integer division truncates, so a BOOL at bit 13 reports byte 1, the byte that holds
            // it.
            return GetBitOffset(dataMemberName) / 8;
        }

        public IEnumerable<ICompileInterfaceMember> DataMembers
        {
            get { return m_Table.Keys; }
        }

        /// <summary>
        /// Bit length per operand type. Only lengths that are multiples of 8 force byte alignment,
        /// so only BOOL can share a byte.
        /// </summary>
        private static readonly Dictionary<TypeClass, UInt32> s_BitLengthes = new Dictionary<TypeClass, UInt32>
        {
            {TypeClass.BOOL, 1},          
            {TypeClass.BYTE, 8},          
            {TypeClass.USINT, 8},         
            {TypeClass.WORD, 16},         
            {TypeClass.UINT, 16},         
            {TypeClass.DWORD, 32},        
            {TypeClass.UDINT, 32},        
            {TypeClass.LWORD, 64},        
            {TypeClass.ULINT, 64},        
            {TypeClass.SINT, 8},          
            {TypeClass.INT, 16},          
            {TypeClass.DINT, 32},         
            {TypeClass.TIME, 32},         
            {TypeClass.TOD, 48},          
            {TypeClass.LINT, 64}
        };

        /// <summary>
        /// The setter is private, so only this class can swap the builder. Callers go through this
        /// delegate, not the internal method.
        /// </summary>
        public static Func<IUdt, ICommunicationUdtAddressMappingTable> GetUdtMappingTableForPrinitingAndSystemSignature { get; private set; }
            = new Func<IUdt, ICommunicationUdtAddressMappingTable>(GetUdtMappingTableForPrinitingAndSystemSignatureInternal);

        /// <summary>
        /// Simple Table have Address in Bit:
        /// BOOL is 1 Bit
        /// BYTE, USINT and SINT is 8 Bit
        /// WORD, UINT and INT is 16 Bit
        /// DWORD, DINT, UDINT and TIME is 32 Bit
        /// LWORD, LINT and ULINT is 64 Bit
        /// 
        /// Special
        /// TOD is 48 Bit
        /// 
        /// Variables whose bit length is a multiple of 8 start at a byte boundary.
        /// </summary>
        /// <param name="udt"></param>
        /// <returns></returns>
        private static ICommunicationUdtAddressMappingTable GetUdtMappingTableForPrinitingAndSystemSignatureInternal(IUdt udt)
        {
            // setup arguments
            if (udt == null)
                throw new ArgumentNullException("udt");

            // Keys are the UDT's members. Add throws if the same member appears twice.
            var mappingTable = new Dictionary<ICompileInterfaceMember, uint>();

            var offset = 0u; //first offset must be 0

            // Sort for less padding in communication data after compile
            var dataTagList = udt.UdtCompileInterface.Children.ToList()
                .OrderBy(t => t.TypeData.OperandType, ProfisafeConstants.GetProfisafeTypeClassOrderComparer());

            // Each member gets the current offset, then the offset advances by its bit length.
            // Example: BOOL, BOOL, INT gives offsets 0, 1, then 8, because the INT is moved up to
            // the next byte boundary.
            foreach (var tag in dataTagList)
            {
                // The indexer throws KeyNotFoundException for any operand type missing from
                // s_BitLengthes, so such a member stops the whole table from being built.
                var bitLen = s_BitLengthes[tag.TypeData.OperandType];

                // test for aligment to byte boundary
                if (bitLen % 8 == 0)
                    if (offset % 8 != 0)
                        offset += 8 - offset%8;

                // insert current offset for data member
                mappingTable.Add(tag, offset);

                // increment current offset with the current data member length
                offset += bitLen;
            }

            var udtMappingTable = new CommunicationUdtAddressMappingTable(mappingTable);
            return udtMappingTable;
        }
    }
}
