/*
 * Creates the ring description for a set of ring participants. After validating its arguments, it
 * derives the ring's MRP domain name from the participants and gets a ring ID from the provider's
 * own generator. It then wraps the name, domain and ID in a DTO.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Mrp
{
    #region using directives

    using System;

    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interfaces;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Corba;

    #endregion using directives

    internal class MrpRingProvider : IMrpRingProvider
    {
        /// <see cref="IMrpRingProvider"/>
        public IMrpRing GetMrpRing(IConfigObjectCollection ringParticipants, string ringName)
        {
            // ringName is checked first, so when both arguments are null the exception names
            // ringName.
            if (ringName == null)
            {
                throw new ArgumentNullException("ringName");
            }
            if (ringParticipants == null)
            {
                throw new ArgumentNullException("ringParticipants");
            }

            string generatedMrpDomainName = DomainManagementUtility.GetActualMrpDomainOfRing(ringParticipants, null);
            int ringId = m_RingIdGenerator.GetRingId(ringParticipants);

            return new MrpRingDto(ringName, generatedMrpDomainName, ringId);
        }

        /// <summary>
        /// Created along with the provider, so every ring ID this instance hands out comes from the
        /// same generator.
        /// </summary>
        RingIdGenerator m_RingIdGenerator = new RingIdGenerator();
    }
}
