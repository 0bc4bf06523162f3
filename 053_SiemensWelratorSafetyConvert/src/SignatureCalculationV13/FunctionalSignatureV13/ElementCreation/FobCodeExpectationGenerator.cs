/*
 * Generates code expectations for the F-organisation block through the shared base generator,
 * fixed to BlockType.FOB and TargetBlocks.FOB. Its name is the FOB's BlockName. Covers are merged
 * into the base generator's template data through IntegrateCover.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    using System;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements;
    using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

    /// <summary>
    /// This class generates the expectation elements for given fob block.
    /// The code content of this block is also generated.
    /// </summary>
    internal class FobCodeExpectationGenerator
        : BaseCodeExpectationGenerator,
          IFobCodeExpectationGenerator
    {
        #region Data members
        private readonly IFOrganisationBlock m_Fob;
        #endregion

        #region Constructor
        /// <summary>
        /// The base generator receives the SafetySystemVersion read from the FOB's FCpu program
        /// settings.
        /// </summary>
        public FobCodeExpectationGenerator(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory, 
                                           IDriverTemplateAccess driverTemplateAccess,
                                           IFOrganisationBlock fob)
            : base(functionalSignatureBlFactory, driverTemplateAccess, BlockType.FOB, TargetBlocks.FOB, fob.FCpu.FProgramSettings.SafetySystemVersion)
        {
            if (fob == null)
            {
                throw new ArgumentNullException("fob");
            }

            m_Fob = fob;
        }
        #endregion

        #region Public/protected methods
        /// <summary>
        /// Forwards to the base generator's LocalTemplateData, so integration applies to the
        /// template data this generator holds.
        /// </summary>
        public void IntegrateCover(ICoverBlockInfoAccessor cover)
        {
            LocalTemplateData.IntegrateCover(cover);
        }
        #endregion

        #region IFobCodeExpectationGenerator Members
        public string GetName()
        {
            return m_Fob.BlockName;
        }

        public BlockType GetBlockType()
        {
            // Constant regardless of the FOB, matching the type passed to the base constructor.
            return BlockType.FOB;
        }
        #endregion
    }
}
