/*
 * Library data set contract exposing inputs as an ordered list and outputs as a dictionary keyed
 * by string.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess.KLBV13
{
    internal interface ILibraryDataSetPlusV13
    {
        List<ILibElementInput> LkbInputs { get; }
        Dictionary<string, ILibElementInfo> LkbOutputs { get; }
    }
}
