/*
 * Anything that exposes a compile interface root member.
 */
namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
	internal interface ICompileInterfaceRoot
	{
		ICompileInterfaceMemberRoot Root { get; }
	}
}
