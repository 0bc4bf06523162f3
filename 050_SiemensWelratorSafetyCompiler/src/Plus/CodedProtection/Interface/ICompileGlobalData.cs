/*
 * Declares an empty public interface, with no members, in this namespace.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface
{
    public interface ICompileGlobalData
    {
    }
}
