namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Type specializationsdefinition of interface IFPlainBlock
    /// </summary>
    public interface IFPlainLibraryBlock : IFPlainBlock<IFCodedLibraryBlock>, IFLibraryBlock
    {
        /// <summary>
        /// <para>Signals if the variable names of the CodedInterface have the same data type prefixes
        /// as the ones of the PlainInterface.</para>
        /// <para>This is used to warn, if a coded block is not able to profisafe compile because of missing enable I/O</para>
        /// </summary>
        bool CodedVariableNamesHaveDataTypePrefixes { get; }
    }
}
