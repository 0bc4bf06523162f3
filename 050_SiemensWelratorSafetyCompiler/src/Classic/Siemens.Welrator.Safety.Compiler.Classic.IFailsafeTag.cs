/*
 * Initialises a tag from a parameter and a runtime group, reporting the outcome as a bool.
 */
namespace Siemens.Welrator.Safety.Compiler.Classic
{
    internal interface IFailsafeTag
    {
        bool Init(IFailsafeParam param, IFailsafeRuntimegroup alg);
    }
}
