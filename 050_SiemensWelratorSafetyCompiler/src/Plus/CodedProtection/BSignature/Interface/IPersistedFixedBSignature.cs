namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface
{
    public interface IPersistedFixedBSignature
    {
    }
}
