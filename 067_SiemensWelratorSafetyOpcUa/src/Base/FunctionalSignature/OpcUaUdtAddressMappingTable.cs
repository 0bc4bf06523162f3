/*
 * Builds a table that gives each member of a UDT its starting bit position, laid out by summing a
 * fixed bit length per data type, and reports those positions as byte offsets. Construction goes
 * only through the static factory delegate, which walks the UDT's children in reverse order. The
 * finished table then serves its members and their offsets to callers such as the cover template
 * integrator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature
{
  internal class OpcUaUdtAddressMappingTable : IOpcUaUdtAddressMappingTable
  {
    private readonly Dictionary<ICompileInterfaceMember, uint> m_Table;
    /// <summary>
    /// Bit lengths per type class. Boolean counts as 8 bits and Date as 48, so every member
    /// occupies whole bytes; a type missing here throws KeyNotFoundException during the build.
    /// </summary>
    private static readonly Dictionary<TypeClass, uint> s_BitLengthes = new Dictionary<TypeClass, uint>()
    {
      {
        TypeClass.Shortint8,
        8U
      },
      {
        TypeClass.UnsignedShortint8,
        8U
      },
      {
        TypeClass.Character8,
        8U
      },
      {
        TypeClass.Integer16,
        16U
      },
      {
        TypeClass.UnsignedInteger16,
        16U
      },
      {
        TypeClass.Int32,
        32U
      },
      {
        TypeClass.UnsignedInt32,
        32U
      },
      {
        TypeClass.Real32,
        32U
      },
      {
        TypeClass.Float32,
        32U
      },
      {
        TypeClass.Boolean,
        8U
      },
      {
        TypeClass.Word,
        16U
      },
      {
        TypeClass.DWord,
        32U
      },
      {
        TypeClass.Time32,
        32U
      },
      {
        TypeClass.Date,
        48U
      },
      {
        TypeClass.Timeofday32,
        32U
      }
    };

    private OpcUaUdtAddressMappingTable(Dictionary<ICompileInterfaceMember, uint> table) => this.m_Table = table;

    /// <summary>
    /// Divides the stored bit position by 8; a member not in the table throws KeyNotFoundException.
    /// </summary>
    public uint GetByteOffset(ICompileInterfaceMember dataMemberName) => dataMemberName != null ? this.m_Table[dataMemberName] / 8U : throw new ArgumentNullException(nameof (dataMemberName));

    public IEnumerable<ICompileInterfaceMember> DataMembers => (IEnumerable<ICompileInterfaceMember>) this.m_Table.Keys;

    private static IOpcUaUdtAddressMappingTable GetOpcUaUdtMappingTableForSystemSignatureInternal(
      Siemens.Welrator.Safety.Interface.FOM.IUdt udt)
    {
      if (udt == null)
        throw new ArgumentNullException(nameof (udt));
      Dictionary<ICompileInterfaceMember, uint> dictionary = new Dictionary<ICompileInterfaceMember, uint>();
      uint nextBitLength = 0;
      // Walking in reverse puts the last child at offset 0. For children [Int32 a, Word b], b
      // lands at bit 0 and a at bit 16, giving byte offsets 0 and 2.
      foreach (ICompileInterfaceMember member1 in udt.UdtCompileInterface.Children.Reverse<ICompileInterfaceMember>().ToList<ICompileInterfaceMember>())
      {
        uint bitLength = Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.OpcUaUdtAddressMappingTable.s_BitLengthes[((Siemens.Welrator.Safety.Interface.FOM.IInterfaceMember) member1).TypeData.OperandType];
        // The running total is stored before it is advanced, so each offset is the sum of the
        // lengths of the members processed before it; a repeated member throws ArgumentException.
        dictionary.Add(member1, nextBitLength);
        nextBitLength += bitLength;
      }
      return (IOpcUaUdtAddressMappingTable) new Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.OpcUaUdtAddressMappingTable(dictionary);
    }

    /// <summary>
    /// Exposed as a delegate property initialized to the private builder, which is the only way to
    /// obtain a table.
    /// </summary>
    public static Func<Siemens.Welrator.Safety.Interface.FOM.IUdt, IOpcUaUdtAddressMappingTable> GetOpcUaUdtTableForSystemSignature
    {
      get;
    } = new Func<Siemens.Welrator.Safety.Interface.FOM.IUdt, IOpcUaUdtAddressMappingTable>(OpcUaUdtAddressMappingTable.GetOpcUaUdtMappingTableForSystemSignatureInternal);
  }
}
