namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    // A B-signature value the protection ignores: its callers use it as an IBSignatureValue (its classes give no B-signatures).
    internal interface IToBeIgnoredBSignatureValue : IBSignatureValue
    {
    }
}
