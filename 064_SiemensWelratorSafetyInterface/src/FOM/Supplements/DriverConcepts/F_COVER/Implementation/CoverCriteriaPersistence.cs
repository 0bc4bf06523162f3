namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    #region using

    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.ObjectFrame.MetaObjectModelLite;
    using Model;
    using Safety.Model;
    using IFCoverInformation = global::Siemens.Welrator.Safety.Model.IFCoverInformation;

    #endregion

    /// <summary>
    /// Implementation of <see cref="ICoverCriteriaPersistence"/>
    /// </summary>
    internal class CoverCriteriaPersistence : ICoverCriteriaPersistence
    {
        /// <summary>
        /// Gets the cover criteria from assigned <see cref="IFBlock"/>.
        /// </summary>
        /// <param name="fBlock">The <see cref="IFBlock"/>.</param>
        /// <returns>covercriteria</returns>
        public ICoverCriteria Load(IFBlock fBlock)
        {
            // The criteria are stored as an XML blob in the F-cover attribute set of the block's
            // info object.
            var xmlDocument = GetFCoverInformation(fBlock).CoverCriteria;
            var serializer = new CoverCriteriaSerializer();
            return serializer.Deserialize(xmlDocument);
        }

        /// <summary>
        /// Set the cover citeria to assigned <see cref="IFBlock"/>.
        /// </summary>
        /// <param name="coverCriteria">The cover criteria.</param>
        /// <param name="fBlock">The <see cref="IFBlock"/>.</param>
        public void Save(ICoverCriteria coverCriteria, IFBlock fBlock)
        {
            var serializer = new CoverCriteriaSerializer();
            // Replaces any criteria already stored on the block.
            GetFCoverInformation(fBlock).CoverCriteria = serializer.Serialize(coverCriteria);
        }
        
        private IFCoverInformation GetFCoverInformation(IFBlock fBlock)
        {
            // Both Load and Save read and write this attribute set on the block info core object.
            return fBlock.BlockInfo.ExtractEncapsulatedCoreObject().GetAttributeSet<IFCoverInformation>();
        }
    }
}
