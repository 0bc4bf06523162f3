namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    using System.IO;

    /// <summary>
    /// Provides a class for compressing and decompressing objects.
    /// </summary>
    public interface IZLib
    {
        #region Public Methods

        /// <summary>
        /// Compress specified byte buffer of an object with given dictionary type.
        /// </summary>
        /// 
        /// <param name="Type">
        /// One of the <see cref="Siemens.Welrator.PlcLanguages.PLInterface.DictTypes"/> specifying the type of
        /// the dictionary.
        /// </param>
        /// <param name="strToCompress">The byte\[\] to compress.</param>
        /// <param name="dictVersionType">Version of the used dictionary.</param>
        /// 
        /// <returns>Compressed byte\[\]</returns>
        byte[] Compress(DictTypes Type, byte[] strToCompress, DictionaryVersionType dictVersionType);

        /// <summary>
        /// Decompress specified byte buffer of an object with given dictionary type.
        /// </summary>
        /// 
        /// <param name="Type">
        /// One of the <see cref="Siemens.Welrator.PlcLanguages.PLInterface.DictTypes"/> specifying the type of
        /// the dictionary.
        /// </param>
        /// <param name="strToDecompress">The byte\[\] to decompress</param>
        /// 
        /// <returns>Decompressed byte\[\]</returns>
        byte[] DeCompress(DictTypes Type, byte[] strToDecompress);

        /// <summary>
        /// Creates a compressed stream that is gzip compliant.
        /// </summary>
        /// <param name="type">
        /// One of the <see cref="Siemens.Welrator.PlcLanguages.PLInterface.DictTypes"/> specifying the type of
        /// the dictionary.
        /// </param>
        /// <param name="outputStream">The stream for storing the compressed data</param>
        /// <param name="dictVersionType">The version of the dictionary type. Only V11Compatible is supported.</param>
        /// <returns>A stream compression stream in store mode.</returns>
        Stream CreateCompressStream(DictTypes type, Stream outputStream, DictionaryVersionType dictVersionType);
        #endregion
    }
}
