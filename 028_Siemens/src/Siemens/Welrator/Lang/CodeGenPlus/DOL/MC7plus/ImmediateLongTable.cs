namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus
{
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

    /// <summary>
    /// The table of long immediate values that a binary writer fills.
    /// </summary>
    internal class ImmediateLongTable : IImmediateLongTable
    {
    }
}
