/*
 * Supplies communication signature values straight from the communication object model and its
 * runtime group, without reading compiled block data.
 */
using System;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Scheme.Udt;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_MODULE;
using CoverDirection = Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Direction;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class PlainFCommunicationDataAccessor : BaseFCommunicationDataAccessor
    {
        private readonly IFRuntimegroup m_Runtimegroup;

        /// <summary>
        /// The runtime group is not null-checked. Only RtgNumber reads it, so a null group fails
        /// there with NullReferenceException.
        /// </summary>
        public PlainFCommunicationDataAccessor(IFCommunication fCommunication, IFRuntimegroup runtimegroup, IDataMemberResolver dataMemberResolver)
            : base(fCommunication, dataMemberResolver)
        {
            m_Runtimegroup = runtimegroup;
        }

        public override string CommunicationName => FCommunication.CommunicationName;

        public override int Timeout => FCommunication.Timeout;

        /// <summary>
        /// Format "N" gives 32 hex digits without hyphens, uppercased, the same shape the coded
        /// accessor builds from the UUID bytes.
        /// </summary>
        public override string CommunicationGuid => FCommunication.CommunicationGuid.ToString("N").ToUpper(System.Globalization.CultureInfo.CurrentCulture);

        public override int Direction => (int)FCommunication.Direction;

        public override bool HasUdt => FCommunication.HasUdt;

        public override IUdt Udt => FCommunication.Udt;

        public override int RtgNumber => m_Runtimegroup.RuntimegroupID;

        /// <summary>
        /// Computed from the UDT through ProfisafeConstants instead of being read from a block.
        /// </summary>
        public override uint CommunicationStructureCrc => ProfisafeConstants.GetStructuredDataCrcValueFor(Udt);

        /// <summary>
        /// Reports pass values for downstream communications only, with no lookup of the
        /// PASS_VALUES member, unlike the coded accessor.
        /// </summary>
        public override bool HasPassValues => FCommunication.Direction == CoverDirection.downstream;
    }
}
