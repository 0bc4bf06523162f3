namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// The table of long immediate values of a block's code.
    /// </summary>
    public interface IImmediateLongTable
    {
        /// <summary>Adds the bytes at an offset that is a multiple of the alignment and gives that offset in bytes.</summary>
        uint Add(byte[] arr, byte alignment);

        /// <summary>Later values are no longer matched against the values added so far.</summary>
        void SetSearchPoint();

        /// <summary>Writes the table's bytes.</summary>
        void Write(System.IO.Stream output);
    }
}
