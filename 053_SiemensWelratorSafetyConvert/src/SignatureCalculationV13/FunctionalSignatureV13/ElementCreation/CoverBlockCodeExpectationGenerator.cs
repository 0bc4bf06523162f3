/*
 * Generates code expectations for one cover block of a diverse F-module through the shared base
 * generator. It also exposes the block's identity through ICoverBlockInfoAccessor, so identifier
 * determination and cover-transform tracking can query name, block type, direction, module and
 * partner. The name is resolved lazily from the module's cover driver-concept module.
 * CoverInoutOut blocks use the shadow schema's name, every other block type uses the user-relevant
 * schema's name, and "!!UNKNOWN!!" is returned when the required schema is absent. PartnerCover is
 * assigned from outside after construction and links the two halves of a bidirectional cover.
 * Until it is set, GetPartnerCover returns null.
 */
using Siemens.Automation.Basics.FileService;
using System;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// This class generates the expectation elements for given cover block.
    /// The code content of this block is also generated.
    /// </summary>
    internal class CoverBlockCodeExpectationGenerator 
        : BaseCodeExpectationGenerator,
          ICoverBlockInfoAccessor
    {
        #region Constructor
        /// <summary>
        /// The base generator receives the SafetySystemVersion read from the module's
        /// NonDiverseFModule, FCpu and FProgramSettings.
        /// </summary>
        public CoverBlockCodeExpectationGenerator(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory,
                                                  IDriverTemplateAccess driverTemplateAccess,
                                                  BlockType blockType,
                                                  TargetBlocks targetBlock,
                                                  IDiverseFModule module)
            : base(functionalSignatureBlFactory, driverTemplateAccess, blockType, targetBlock, module.NonDiverseFModule.FCpu.FProgramSettings.SafetySystemVersion)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            Module = module;
        }
        #endregion


        #region Public/protected methods
        ///<summary>
        /// Gets the diverse module of the cover block.
        ///</summary>
        private IDiverseFModule Module
        {
            get;
        }

        /// <summary>
        /// Gets or sets the handshake cover.
        /// </summary>
        public ICoverBlockInfoAccessor PartnerCover
        {
            // Settable from outside. CoverIdentifierDetermination follows this link for
            // bidirectional covers, so it must be set before identifiers of the partner side are
            // requested.
            get;
            set;
        }
        #endregion

        #region Data members
        /// <summary>
        /// Caches the generated name after the first GetName call.
        /// </summary>
        private string m_BlockName;
        #endregion


        #region ICoverBlockInfoAccessor Members
        public string GetName()
        {
            // Only null or empty triggers generation. A "!!UNKNOWN!!" result is therefore cached
            // too, and a schema that appears later is not picked up.
            if (string.IsNullOrEmpty(m_BlockName))
            {
                m_BlockName = GenerateCoverBlockName();
            }

            return m_BlockName;
        }

        public BlockType GetBlockType()
        {
            return LocalBlockType;
        }

        public DirectionType GetDirectionType()
        {
            // Throws KeyNotFoundException if the block type has no entry in
            // BlockType2DirectionType.
            return BlockTemplateData.BlockType2DirectionType[LocalBlockType];
        }

        public IDiverseFModule GetModule()
        {
            return Module;
        }

        public ICoverBlockInfoAccessor GetPartnerCover()
        {
            return PartnerCover;
        }
        #endregion

        #region Private methods
        private string GenerateCoverBlockName()
        {
            var coverModule = Module.NonDiverseFModule.GetDriverConceptModule<ICoverModule>();
            // A CoverInoutOut block without a shadow schema does not fall back to the
            // user-relevant schema. It ends at "!!UNKNOWN!!".
            if (LocalBlockType == BlockType.CoverInoutOut)
            {
                if (coverModule.HasShadowSchema)
                {
                    return coverModule.ShadowSchema.Name;
                }
            }
            else if (coverModule.HasUserRelevantSchema)
            {
                return coverModule.UserRelevantSchema.Name;
            }
            return "!!UNKNOWN!!";
        }
        #endregion
    }
}
