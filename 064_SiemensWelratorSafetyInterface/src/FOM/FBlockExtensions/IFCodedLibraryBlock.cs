namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>Type specializationsdefinition of interface IFBlock</summary>
    public interface IFCodedLibraryBlock : IFCodedBlock<IFPlainLibraryBlock>, IFLibraryBlock
    {
        /// <summary>
        /// Returns the original part name attribute of the coded instruction, when it came from an instruction set.
        /// An instruction set is built as parent block directly in the interface list. Other programmed market standards
        /// are using their own path name based instruction name.
        /// </summary>
        string OriginalNameOfInstructionParent { get; }
    }
}
