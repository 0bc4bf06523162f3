/*
 * Extends IIdentWrapper and IAccessObjectsInfo for accesses to a block interface member. It gives
 * the DB and member names, the section, a UDT-access flag, the data member behind a HasDataMember
 * check, the absolute offset, the parent operand type and the single path names.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
	public interface IInterfaceAccessInfo : IIdentWrapper, IAccessObjectsInfo
	{
		string DbName { get; }
		
		string MemberName { get; }
		
		Section Section { get; }
		
		bool IsUdtAccess { get; }

		bool HasDataMember { get; }

		IFDataMember DataMember { get; }
		
		uint AbsOffset { get; }
		
		TypeClass ParentOperandType { get; }

		IEnumerable<string> GetSinglePathNames();
	}
}
