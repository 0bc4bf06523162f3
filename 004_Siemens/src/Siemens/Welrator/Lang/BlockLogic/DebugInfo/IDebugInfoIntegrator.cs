using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

namespace Siemens.Welrator.Lang.BlockLogic.DebugInfo
{
    /// <summary>
    /// The debug-info integrator of one plus compile: it follows the generated code through its exchanger
    /// and, once the code is complete, gives the serializer of the collected debug info.
    /// </summary>
    public interface IDebugInfoIntegrator
    {
        IMC7plusExchange2 Mc7PlusExchanger { get; }

        IDebugInfoSerializer Integrate();
    }
}
