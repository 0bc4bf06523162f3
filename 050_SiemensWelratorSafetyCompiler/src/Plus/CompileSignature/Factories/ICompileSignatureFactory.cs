/*
 * Supplies the ICompileSignatureDataProvider that extracts compile signature data from a coded
 * tree.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories
{
    internal interface ICompileSignatureFactory
    {
        ICompileSignatureDataProvider CreateCompileSignatureDataProviderImplementation();

    }
}
