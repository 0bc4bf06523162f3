/*
 * Declares a calculator that derives a uint signature from an F-CPU together with an enumeration
 * over the plain tree.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Core.SignatureService.GenerationHardwareBlockSignature
{
    internal interface IGenerationHardwareSignatureForFIOStatusCalculator
    {
        uint Calculate(IFCpu fCpu, ITreeEnumeration plainTree);
    }
}
