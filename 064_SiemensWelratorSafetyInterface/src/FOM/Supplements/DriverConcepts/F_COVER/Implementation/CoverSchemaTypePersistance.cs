using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    /// <summary>
    ///     Read and write access for the cover schema type of F_Cover
    /// </summary>
    internal class CoverSchemaTypePersistance : ICoverSchemaTypePersistance
    {
        /// <summary>
        /// Used only to wrap a raw core object as an IFBlock before saving.
        /// </summary>
        private readonly IFailsafeObjectFactory m_FomFactory;

        public CoverSchemaTypePersistance(IFailsafeObjectFactory fomFactory)
        {
            m_FomFactory = fomFactory;
        }

        /// <summary>
        ///     Stores the cover schema type as integer in the F_Cover information of the block.
        /// </summary>
        /// <param name="block"> The block </param>
        /// <param name="coverSchemaType"> The FCover ConceptType </param>
        public void Save(IFBlock block, CoverSchemaType coverSchemaType)
        {
            // Stored as the enum's integer value, so renumbering CoverSchemaType members changes
            // how already saved blocks load.
            GetFCoverInformation(block).CoverSchemaType = (int)coverSchemaType;
        }

        /// <summary>
        ///     Stores the cover schema type as integer in the F_Cover information of the block.
        /// </summary>
        /// <param name="block"> The block </param>
        /// <param name="coverSchemaType">The FCover ConceptType</param>
        public void Save(ICoreObject block, CoverSchemaType coverSchemaType)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            var fBlock = m_FomFactory.Create<IFBlock>(block);
            Save(fBlock, coverSchemaType);
        }

        /// <summary>
        ///     Extracts the cover schema type from the F_Cover information of the block.
        /// </summary>
        /// <param name="fBlock"> the fblock containing the F_Cover information </param>
        public CoverSchemaType Load(IFBlock fBlock)
        {
            // The cast does not check membership, so a stored integer without a matching enum
            // member yields an undefined CoverSchemaType value.
            return (CoverSchemaType)GetFCoverInformation(fBlock).CoverSchemaType;
        }

        private IFCoverInformation GetFCoverInformation(IFBlock fBlock)
        {
            // The cover information is an attribute set on the core object behind the block info,
            // so reads and writes go straight to that object.
            return fBlock.BlockInfo.ExtractEncapsulatedCoreObject().GetAttributeSet<IFCoverInformation>();
        }
    }
}
