/*
 * Internal view of an instance: its data block, a multi-instance member with a HasMultiInstance
 * check, and member lookup by name.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Common.Idents.Implementation;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
	internal interface IHasInstance
	{
		IFDataBlock DataBlock { get; }
		bool HasMultiInstance { get; }
		ICompileInterfaceMember MultiInstance { get; }
		ICompileInterfaceMember GetDataMemberByName(string name);
	}
}
