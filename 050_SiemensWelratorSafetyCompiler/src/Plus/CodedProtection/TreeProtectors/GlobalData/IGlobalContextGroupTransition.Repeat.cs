/*
 * Transforms one global context group inside its block context group, using a variable context
 * state and the F program call context.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    interface IGlobalContextGroupTransition
    {
        void Transform(IVariableContextState variableContextState, IBlockContextGroup blockContextGroup ,IGlobalContextGroup globalContextGroup, IGlobalFProgramCallContext callContext);
    }
}
