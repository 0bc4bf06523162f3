/*
 * Looks up a child member by name; the function block arrives as a Func, so it is only produced if
 * the lookup calls it.
 */
using System;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
	public interface IInstanceDataMemberViewInterfaceMember
	{
		ICompileInterfaceMember GetChildByNameOrDefault(string childName, Func<IFFunctionBlock> functionBlockFunc);
	}
}
