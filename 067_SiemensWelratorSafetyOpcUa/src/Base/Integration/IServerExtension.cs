/*
 * Hands out the server side compiler, DSL and core extensions, each typed as an ISafetyExtension.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.OpcUa.Base.Integration
{
    public interface IServerExtension
    {
        ISafetyExtension GetCompiler();
        ISafetyExtension GetDsl();
        ISafetyExtension GetCore();
    }
}
