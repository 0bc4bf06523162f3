namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.ArrayLength
{
    /// <summary>
    /// Takes the array lengths of a block.
    /// </summary>
    public interface IExchanger
    {
    }
}
