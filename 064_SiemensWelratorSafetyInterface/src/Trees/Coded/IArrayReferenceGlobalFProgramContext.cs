using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// This category of hardcoded context represents a special case of program context.
    /// The coder is responsible of creating all contexts.
    /// </summary>
    internal partial interface IArrayReferenceGlobalFProgramContext
    {
        /// <summary>
        /// The accessed array and the group that holds its coder-created records.
        /// </summary>
        IEvtalinbleValue Array { get; }

        IArrayReferenceContextGroup ArrayReferenceContextGroup { get; }

        string ArrayIdentificator { get; }

        /// <summary>
        /// Each index names the position of the record with the same name in
        /// ArrayReferenceContextGroup.
        /// </summary>
        uint ArrayBSignatureIndex { get; }        
        uint ArrayIndexCorrIndex { get; }
        uint ArrayLengthCodedIndex { get; }
        uint ArrayLengthPlainIndex { get; }
        uint DbNumberOfBSignatureArrayIndex { get; }
        uint DbOffSetOfBSignatureArrayIndex { get; }

        ICalculationContext ArrayBSignature { get; }
        ICalculationContext ArrayIndexCorr { get; }
        ICalculationContext ArrayLengthCoded { get; }
        ICalculationContext ArrayLengthPlain { get; }
        /// <summary>
        /// Holds one B-signature context per array element.
        /// </summary>
        IEnumerable<ICalculationContext> BSignaturesOfArrayElements { get; }
    }
}
