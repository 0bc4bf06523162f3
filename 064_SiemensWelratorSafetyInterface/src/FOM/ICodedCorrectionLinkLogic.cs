using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// This interface contains a generic access control for using correction link logic on<br/> 
    /// coded business model blocks e.g. <see cref="IFCallAndCommunicationsBlock"/> etc.<br/>.
    /// It is the interface for all correction link TOM-IFR knows. <br/>
    /// </summary>
    public interface ICodedCorrectionLinkLogic
    {
        /// <summary>
        /// True if the coded block has at least one correction data block linked to it.
        /// </summary>
        bool HasLinkedCorrectionElements(IFCodeBlock codedBlock);

        /// <summary>
        /// The reverse lookup: true if this correction data block is linked to some coded block.
        /// </summary>
        bool HasLinkedCodedBlock(IFDataBlock correctionElement);

        /// <summary>
        /// Removes a single link between a coded block and one of its correction blocks.
        /// </summary>
        void RemoveLinkToCorrectionElement(IFCodeBlock codedBlock, IFDataBlock correctionElement);

        /// <summary>
        /// On false, correctionElements holds no links and should not be read.
        /// </summary>
        bool TryGetLinkedCorrectionElements(IFCodeBlock codedBlock, out IReadOnlyList<IFDataBlock>correctionElements);

        /// <summary>
        /// Adds a link from a coded block to a correction data block.
        /// </summary>
        void AddLinkToCorrectionElement(IFCodeBlock codedBlock, IFDataBlock correctionElement);
    }
}
