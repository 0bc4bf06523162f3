/*
 * Declares a public interface with no members, so implementing it requires nothing.
 */
namespace Siemens.Welrator.Safety.Compiler.CompileSelectors
{
    public interface IAbstractFactory
    {
    }
}
