/*
 * Maps members of a communication UDT to bit and byte offsets and lists the members the table
 * covers.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.Communication
{
	public interface ICommunicationUdtAddressMappingTable
	{
		uint GetBitOffset(ICompileInterfaceMember dataMemberName);

		uint GetByteOffset(ICompileInterfaceMember dataMemberName);

		IEnumerable<ICompileInterfaceMember> DataMembers { get; }
	}
}
