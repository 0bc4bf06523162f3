namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// Writes the MC7plus binary code of a block.
    /// </summary>
    public interface IMC7plusBinaryWriter
    {
    }
}
