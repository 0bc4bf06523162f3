/*
 * Hands out the client side compiler, DSL and core extensions, each typed as an ISafetyExtension.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.OpcUa.Base.Integration
{
    public interface IClientExtension
    {
        ISafetyExtension GetCompiler();
        ISafetyExtension GetDsl();
        ISafetyExtension GetCore();
    }
}
