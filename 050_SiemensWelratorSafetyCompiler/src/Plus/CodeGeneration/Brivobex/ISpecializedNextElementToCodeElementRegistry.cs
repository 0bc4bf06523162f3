/*
 * Collects specialized next-element converters, which are registered one at a time.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal interface ISpecializedNextElementToCodeElementRegistry
    {
        void RegisterSpecialisation(ISpecializedNextElementToCodeElement specialisation);
    }
}
