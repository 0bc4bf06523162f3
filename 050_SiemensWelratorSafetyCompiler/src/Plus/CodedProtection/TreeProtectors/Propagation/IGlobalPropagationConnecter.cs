using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    /// <summary>
    /// The global propagation element at FOB, connects/wires the propagations elements in the whole FOB.
    /// </summary>
    internal interface IGlobalPropagationConnecter
    {
        /// <summary>
        /// Starts the connecting/wiring the propagations in the FOB.
        /// </summary>
        void Connect();
    }
}
