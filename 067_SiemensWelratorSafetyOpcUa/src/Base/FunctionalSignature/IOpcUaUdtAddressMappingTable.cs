/*
 * Lists the compile interface members of a UDT and gives the byte offset of any given member as an
 * unsigned integer.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature
{
    internal interface IOpcUaUdtAddressMappingTable
    {
        IEnumerable<ICompileInterfaceMember> DataMembers { get; }
        uint GetByteOffset(ICompileInterfaceMember dataMemberName);
    }
}
