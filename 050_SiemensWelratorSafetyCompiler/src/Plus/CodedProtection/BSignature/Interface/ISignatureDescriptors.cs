/*
 * Declares two signature kinds built on IBSignature: a fixed one that reports its fixed type, and
 * a propagation expectation with an int value and an int index.
 */
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface
{
    interface IFixedBSignature : IBSignature
    {
        FailsafeFixedBSignatureType FixedType { get; }
    }

    interface IPropagationExpectationSignature : IBSignature
    {
        int ExpectationValue { get; }
        int ExpectationIndex { get; }
    }
}
