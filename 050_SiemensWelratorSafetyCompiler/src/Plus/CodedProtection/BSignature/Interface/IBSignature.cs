/*
 * Read-only view of one B signature: its name, type, temp index and array qualifier, plus an int
 * value beside a string BSignature.
 */
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface
{
    internal interface IBSignature
    {
        string SignatureName { get; }

        FailsafeBSignatureType SignatureType { get; }

        int TempIndex { get; }

        IArrayQualifier ArrayQualifier { get; }

        int BSignatureValue { get; }

        string BSignature { get; }
    }
}
