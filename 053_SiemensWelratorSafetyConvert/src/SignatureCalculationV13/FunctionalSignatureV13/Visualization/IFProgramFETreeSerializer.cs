/*
 * Serializes an F-program functional element tree under a given base name.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization
{
    internal interface IFProgramFETreeSerializer
    {
        /// <summary>
        /// Callers that omit the flags get no compile-signature filtering and debug mode switched
        /// on.
        /// </summary>
        void Serialize(IFProgramFETree fProgramFeTree, string baseName,
            bool filterForCompileSignature = false, bool debugMode = true);
    }
}
