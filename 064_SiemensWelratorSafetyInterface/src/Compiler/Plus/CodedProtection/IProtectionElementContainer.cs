namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection
{
    /// <summary>
    /// A protection element that holds others: enumerated in insertion order, Init and Protect run on each.
    /// </summary>
    internal interface IProtectionElementContainer : IProtectionElement, System.Collections.Generic.IEnumerable<IProtectionElement>
    {
    }
}
