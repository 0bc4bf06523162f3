/*
 * Contract for converting one global context group into call-context entries while updating the
 * shared variable context state.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	using Siemens.Welrator.Safety.Interface.Trees.Coded;

	internal interface IGlobalContextGroupTransition
	{
		void Transform(IVariableContextState variableContextState, IBlockContextGroup blockContextGroup, IGlobalContextGroup globalContextGroup, IGlobalFProgramCallContext callContext);
	}
}
