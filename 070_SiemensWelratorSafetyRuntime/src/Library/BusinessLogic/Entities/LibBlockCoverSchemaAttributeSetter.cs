/*
 * Copies a cover schema type from a block identity assignment onto a block. The persistence object
 * is created once from the cover entity factory in the constructor and is reused for every
 * SetInformation call on this instance.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;
using Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Interfaces;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Entities
{
    internal class LibBlockCoverSchemaAttributeSetter : ILibBlockAdditionalAttributeSetter
    {
        private readonly ICoverSchemaTypePersistance m_CoverSchemaTypePersistance;

        public LibBlockCoverSchemaAttributeSetter(ICoverEntityFactory coverEntityFactory)
        {
            if (coverEntityFactory == null)
            {
                throw new ArgumentNullException(nameof(coverEntityFactory));
            }
            m_CoverSchemaTypePersistance = coverEntityFactory.CreateCoverSchemaTypePersistance();
        }

        public void SetInformation(ICoreObject block, IFBlockIdentityAssignment additionalInformation)
        {
            CoverSchemaType coverSchemaType;
            // A save happens only for assignments that report a cover schema type; otherwise the
            // block is left unchanged and no persistence call is made.
            if (additionalInformation.HasCoverSchemaType(out coverSchemaType))
            {
                m_CoverSchemaTypePersistance.Save(block,coverSchemaType);
            }
        }
    }
}
