namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection
{
    public interface IProtectionElementContainer
    {
    }
}
