/*
 * Factory contract building a signature part by part type for the element it concerns, and
 * exposing the IFunctionalSignatureBlFactory it uses.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories
{
    internal interface IFSignaturePartFactory
    {
        IFunctionalSignatureBlFactory FunctionalSignatureBlFactory { get; }
        /// <summary>
        /// additionalParams is an untyped params array, so the arguments each part type needs are
        /// not checked at compile time.
        /// </summary>
        IFSignaturePart GetFSignaturePart(FSignaturePartType fSignaturePartType, IFunctionalElement concerningElement, params object[] additionalParams);
    }
}
