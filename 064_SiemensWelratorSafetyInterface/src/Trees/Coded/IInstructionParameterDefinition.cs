/*
 * Tests whether a parameter matches a definition; it is contravariant in the parameter type.
 */
namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IInstructionParameterDefinition<in T> where T : class, IInstructionParameter
    {
        bool IsMatch(T instructionParameter);
    }

}
