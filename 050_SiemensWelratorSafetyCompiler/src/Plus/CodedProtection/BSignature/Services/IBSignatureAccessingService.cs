/*
 * Obtains signatures from one of three inputs: a persisted descriptor, a calculated descriptor, or
 * coded identification input together with a calculation.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Services
{
    interface IBSignatureAccessingService
    {
        /// <summary>
        /// Only this overload returns the persisted type; the other two return plain IBSignature.
        /// </summary>
        IPersistedBSignature GetOrCreateSignature(IPersistedBSignatureDescriptor signatureStorageLocationDescriptor);
        IBSignature GetOrCreateSignature(ICalculatedSignatureDescriptor calculatedSignatureDescriptor);
        IBSignature GetOrCreateTransientSignature(ICodedIdentificationCalculationInput codedIdentificationInput, ICodedIdentificationCalculation codedIdentificationCalculation);
    }
}
