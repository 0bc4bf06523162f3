/*
 * Declares the operations on links between a plain F-block and its coded companion. These are
 * look-ups in both directions, adding links of the always-copy or never-copy kind, switching a
 * link between the two kinds, and presence queries for each kind and direction. Plain-to-coded and
 * coded-to-plain links are added by separate methods. Only the always-copy plain-to-coded link has
 * a removal method, and it takes an IFPlainBlock rather than an IFBlock.
 */
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Manages the links between plain and coded blocks.
    /// </summary>
    public interface IPlainCodedLinkLogic
    {
        /// <summary>
        /// All parameters are typed IFBlock, so only the parameter name says whether a plain or a
        /// coded block is expected. The Try methods return a bool and pass the found block out.
        /// </summary>
        bool TryGetLinkedPlainBlock(IFBlock codedBlock, out IFBlock fBlock);

        bool TryGetLinkedCodedBlock(IFBlock plainBlock, out IFBlock fBlock);

        void AddPlainToCodedAlwaysCopyLink(IFBlock plainBlock, IFBlock codedBlock);

        void AddPlainToCodedNeverCopy(IFBlock plainBlock, IFBlock codedBlock);

        void ChangePlainToCodedLinkToNeverCopy(IFBlock plainBlock, IFBlock codedBlock);

        void RemovePlainToCodedAlwaysCopyLink(IFPlainBlock plainBlock);

        void ChangePlainToCodedLinkToAlwaysCopy(IFBlock plainBlock, IFBlock codedBlock);

        void AddCodedToPlainAlwaysCopyLink(IFBlock codedBlock, IFBlock plainBlock);

        bool HasAlwaysCopyLinkToPlainBlock(IFBlock codedBlock);

        bool HasAlwaysCopyLinkToCodedBlock(IFBlock plainBlock);

        bool HasNeverCopyLinkToPlainBlock(IFBlock codedBlock);

        bool HasNeverCopyLinkToCodedBlock(IFBlock plainBlock);

        bool TryGetAlwaysCopyLinkedCodedBlockCoreObject(IFBlock plainBlock, out IFBlock codedBlock);

        bool TryGetNeverCopyLinkedPlainBlockCoreObject(IFBlock codedBlock, out IFBlock plainBlock);
    }
}
