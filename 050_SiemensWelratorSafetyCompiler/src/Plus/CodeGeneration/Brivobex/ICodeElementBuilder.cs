using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal interface ICodeElementBuilder
    {
        /// <summary>
        /// Builds one failsafe code element from a single BRIVOBEX statement adapter.
        /// </summary>
        IFailsafeCodeElement BuildElement(IFailsafeBrivobexStatementAdapter adapter);
    }
}
