/*
 * Compares compile interface members, failsafe data members and variable definitions: one
 * similarity check and three equality checks across these pairs, one of which can ignore the
 * section.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
	internal interface ICompileInterfaceMemberComparer
	{
		bool AreSimilar(ICompileInterfaceMember a, IVariableDefinition b);

		bool Equals(ICompileInterfaceMember a, IVariableDefinition b, bool ignoreSection);

		bool Equals(IFDataMember a, IVariableDefinition b);
		bool Equals(IFDataMember a, ICompileInterfaceMember b);
	}
}
