using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// The layout rules of PROFIsafe user data (F-communication UDTs and F-channels): the data types an
    /// F-communication carries, their order in the frame (the BOOLs packed first, then the others), the bit
    /// lengths, and the CRC over a UDT's structure. A type counts under any spelling of its name
    /// (Bool, BOOL).
    /// </summary>
    public static class ProfisafeConstants
    {
        /// <summary>
        /// The types an F-communication UDT may hold, in frame order, with their bit lengths (as
        /// CommunicationUdtAddressMappingTable lays them out: a length that is a multiple of 8 starts on a byte).
        /// </summary>
        private static readonly KeyValuePair<string, uint>[] s_SupportedTypes =
        {
            new KeyValuePair<string, uint>("BOOL", 1),
            new KeyValuePair<string, uint>("BYTE", 8),
            new KeyValuePair<string, uint>("USINT", 8),
            new KeyValuePair<string, uint>("SINT", 8),
            new KeyValuePair<string, uint>("WORD", 16),
            new KeyValuePair<string, uint>("UINT", 16),
            new KeyValuePair<string, uint>("INT", 16),
            new KeyValuePair<string, uint>("DWORD", 32),
            new KeyValuePair<string, uint>("UDINT", 32),
            new KeyValuePair<string, uint>("DINT", 32),
            new KeyValuePair<string, uint>("TIME", 32),
            new KeyValuePair<string, uint>("TOD", 48),
            new KeyValuePair<string, uint>("LWORD", 64),
            new KeyValuePair<string, uint>("ULINT", 64),
            new KeyValuePair<string, uint>("LINT", 64),
        };

        private static string Normalize(TypeClass typeClass) => typeClass.ToString().ToUpperInvariant();

        private static int FrameOrderOf(TypeClass typeClass)
        {
            string name = Normalize(typeClass);
            int index = Array.FindIndex(s_SupportedTypes, t => t.Key == name);
            // Unsupported types go behind all supported ones.
            return index < 0 ? s_SupportedTypes.Length : index;
        }

        /// <summary>
        /// The supported types in frame order, one spelling each.
        /// </summary>
        public static IEnumerable<TypeClass> DatatypesSupportedByCommunications =>
            s_SupportedTypes.Select(t => (TypeClass)Enum.Parse(typeof(TypeClass), t.Key));

        public static bool IsCommunicationSupportedDataType(TypeClass dataType) => FrameOrderOf(dataType) < s_SupportedTypes.Length;

        /// <summary>
        /// Orders types as the frame holds them: BOOL first (packed bits, fewest padding), then by size.
        /// </summary>
        public static IComparer<TypeClass> GetProfisafeTypeClassOrderComparer() =>
            Comparer<TypeClass>.Create((a, b) => FrameOrderOf(a).CompareTo(FrameOrderOf(b)));

        /// <summary>
        /// Bytes the packed BOOLs take: eight to a byte, a started byte counts whole.
        /// </summary>
        public static uint GetBoolByteCount(uint boolCount) => (boolCount + 7) / 8;

        /// <summary>
        /// Value bits of an F-channel of the given type, as the cover channel criteria count them (BOOL8 a byte,
        /// DINT 32, composite USINT, USINT, REAL 40, the others 16).
        /// </summary>
        public static uint GetBitLengthFor(ProfisafeDataType dataType)
        {
            switch (dataType)
            {
                case ProfisafeDataType.Bool_8: return 8;
                case ProfisafeDataType.DInt: return 32;
                case ProfisafeDataType.Composite: return 40;
                default: return 16;
            }
        }

        /// <summary>
        /// The byte length of a UDT as its data are exchanged: the sum of its elementary members' sizes (members that
        /// hold others are skipped); a 1-bit member counts as a whole byte, as the cover generators count it.
        /// </summary>
        public static uint GetUdtByteLength(ITypeInterface udtTypeInterface)
        {
            if (udtTypeInterface == null)
                throw new ArgumentNullException("udtTypeInterface");

            uint size = 0;
            foreach (var member in udtTypeInterface.AllMembers.Where(t => t.AreYouNotA(DataMemberContext.IdentifierItems)))
            {
                uint bitSize = member.TypeData.BitSize;
                size += (bitSize == 1 ? 8u : bitSize) / 8;
            }
            return size;
        }

        /// <summary>
        /// CRC over the structure of an F-communication UDT: for each member in frame order its type name and
        /// its bit offset in the frame (BOOLs packed, other types on a byte boundary). Member names and values
        /// don't count, so renaming a member keeps the CRC, changing a type or the order of the types doesn't.
        /// </summary>
        public static uint GetStructuredDataCrcValueFor(IUdt udt)
        {
            if (udt == null)
                throw new ArgumentNullException("udt");

            uint crc = 0;
            uint offset = 0;
            foreach (ICompileInterfaceMember member in udt.UdtCompileInterface.Children.OrderBy(t => t.TypeData.OperandType, GetProfisafeTypeClassOrderComparer()))
            {
                TypeClass operandType = member.TypeData.OperandType;
                int index = FrameOrderOf(operandType);
                uint bitLength = index < s_SupportedTypes.Length ? s_SupportedTypes[index].Value : member.TypeData.BitSize;
                if (bitLength % 8 == 0 && offset % 8 != 0)
                    offset += 8 - offset % 8;

                crc = Crc32.Calc(Encoding.ASCII.GetBytes(Normalize(operandType)), crc);
                crc = Crc32.Calc(offset, crc);
                offset += bitLength;
            }
            return crc;
        }
    }
}
