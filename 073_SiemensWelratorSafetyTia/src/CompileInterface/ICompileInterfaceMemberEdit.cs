/*
 * Editable compile interface member that takes child members through Add.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    internal interface ICompileInterfaceMemberEdit : ICompileInterfaceMember
	{
		void Add(ICompileInterfaceMember member);
	}
}
