namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// The table of long immediate values of a block's code.
    /// </summary>
    public interface IImmediateLongTable
    {
    }
}
