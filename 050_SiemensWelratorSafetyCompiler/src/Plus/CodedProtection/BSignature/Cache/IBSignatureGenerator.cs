/*
 * Produces a short value from a short maximum argument.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache
{
    internal interface IBSignatureGenerator
    {
        short GetValue(short maximum);
    }
}
