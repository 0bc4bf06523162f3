namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature
{
    public interface ICompileSignatureExpectationData
    {
    }
}
