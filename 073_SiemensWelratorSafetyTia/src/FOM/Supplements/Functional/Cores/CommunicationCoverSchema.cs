/*
 * Cover schema for communication covers built on UdtBasedCoverSchemaBase. It lists the
 * FCommunication objects linked to the block and reads or writes a direction stored as text in the
 * block info's FCommunicationCoverInformation attribute set. The factory held by the base turns
 * each linked core object into an IFCommunication wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Model;
using FCommunication = global::Siemens.Welrator.Safety.Model.FCommunication;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class CommunicationCoverSchema : UdtBasedCoverSchemaBase, ICommunicationCoverSchema
    {
        public CommunicationCoverSchema(FunctionalBlockData functionalBlockData, IFailsafeObjectFactory failsafeObjectFactory)
            : base(failsafeObjectFactory, functionalBlockData)
        { }

        public IEnumerable<IFCommunication> FCommunications
        {
            get
            {
                // The linked objects are collected when the getter runs, but Select is deferred,
                // so a new wrapper is created for each element every time the sequence is
                // enumerated.
                return BlockData.FBlock.ExtractEncapsulatedCoreObject().GetLinkedObjects(FCommunication.InRelations.CoverFunctionBlockToFCommunication).ToListAndDispose()
                    .Select(comCoreObject => m_FailsafeObjectFactory.Create<IFCommunication>(comCoreObject));
            }
        }

        public Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Direction Direction
        {
            // The stored text must name an enum member; Enum.Parse is case-sensitive here and
            // throws ArgumentException for an unknown or empty string.
            get { return (Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Direction)Enum.Parse(typeof(Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Direction), FCommunicationCoverInformation.Direction); }
            // Stores the enum's ToString form, so reading back after a set parses to the same
            // value.
            set { FCommunicationCoverInformation.Direction = value.ToString(); }
        }
        
        /// <summary>
        /// Looked up from the block info on every access rather than cached.
        /// </summary>
        private IFCommunicationCoverInformation FCommunicationCoverInformation
        {
            get { return GetBlockInfo().GetAttributeSet<IFCommunicationCoverInformation>(); }
        }
    }
}
