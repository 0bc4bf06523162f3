using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Specifies a B-Signature parameter of a coded protection instruction that points to a GCTX variable.
    /// </summary>
    internal interface ICodedBSignatureCorrectionParameter : IBSignatureCorrectionParameter
    {
        /// <summary>
        /// The interface parameter that is connected to this parameter.
        /// </summary>
        new IInterfaceParameter InterfaceParameter { get; }
    }
}
