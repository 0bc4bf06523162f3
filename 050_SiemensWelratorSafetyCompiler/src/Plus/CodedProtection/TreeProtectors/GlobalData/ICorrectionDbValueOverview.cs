/*
 * Describes where correction values sit in a data block. The overview builds a structure from
 * global context DInt members, a call index and a correction data block. That structure takes an
 * unsigned correction block number index, hands out entry and value members per int index per jump
 * label, and reports the block byte length. The lookup resolves value and entry members by
 * unsigned number and groups the members of an array member at an index into a dictionary keyed by
 * int.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    interface ICorrectionDbValueStructure
    {
        void SetCorrectionBlockNumberIndex(uint index);
        ICompileInterfaceMember[] GetDbEntryCompileInterfaceMembers(int indexForDataBlockPerJumpLabel);
        ICompileInterfaceMember[] GetDbValueCompileInterfaceMembers(int indexForDataMemberPerJumpLabel);
        ICompileInterfaceMember[] GlobalContextDIntMembers { get; }
        int BlockByteLength { get; }
    }

    interface ICorrectionDbValueOverview
    {
        ICorrectionDbValueStructure CreateCorrectionDbValueStructure(
            ICompileInterfaceMember[] globalContextDIntMembers, int callIndex, IFDataBlock correctionDataBlock);
    }

    interface ICorrectionDbValueOverviewLookup
    {
        ICompileInterfaceMember GetValueMember(uint number);
        ICompileInterfaceMember GetEntriesMember(uint number);
        int BlockByteLength { get; }

        Dictionary<int, ICompileInterfaceMember[]> GetMemberDictionary(ICompileInterfaceMember arrayMember, int index);
	}
}
