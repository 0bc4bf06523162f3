using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// A value made of several signatures (MultipleBSignatureValue, MultiToBeIgnoredBSignatureValue): one qualifier each,
    /// and whether they are constants (BrivobexMacroConvert sums them one by one).
    /// </summary>
    internal interface IMultiValue
    {
        bool IsConstant { get; }

        IEnumerable<IQualifierIdentifier> Qualifier { get; }
    }
}
