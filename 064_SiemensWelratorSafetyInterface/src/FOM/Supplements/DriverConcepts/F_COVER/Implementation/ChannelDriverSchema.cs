/*
 * Exposes a function block's cover channel schema by delegating to the injected schema
 * aggregation. Channels and Instances are re-queried from the aggregation on every access, using
 * the block's core object and its F-object respectively. Modules is derived from Channels by
 * taking each channel's cover module without duplicates. The explicit IDriverConceptSchema.Modules
 * projects those cover modules to their underlying modules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    internal class ChannelDriverSchema : SupplementBase<IFFunctionBlock>,
                                         IChannelDriverSchema
    {
        private readonly ISchemaAggregation m_SchemaAggregation;

        public ChannelDriverSchema(IFFunctionBlock fObject, ISupplementCachingFailsafeObjectFactory fomFactory,
            ISchemaAggregation schemaAggregation)
            :
                base(fObject, fomFactory)
        {
            // The aggregation is required because every collection property reads through it.
            m_SchemaAggregation = schemaAggregation ?? throw new ArgumentNullException("schemaAggregation");
        }

        public IEnumerable<ICoverChannel> Channels
        {
            get { return m_SchemaAggregation.GetChannels(CoreObject); }
        }

        public IFFunctionBlock Block
        {
            get { return FObject; }
        }

        public IEnumerable<ICoverModule> Modules
        {
            // Distinct uses the default equality of ICoverModule, so channels sharing a module
            // yield it once, in order of first appearance.
            get { return Channels.Select(t => t.CoverModule).Distinct(); }
        }

        public IEnumerable<IDriverConceptInstance<ICoverModule>> Instances
        {
            get { return m_SchemaAggregation.GetInstances(FObject); }
        }

        IEnumerable<IFModule> IDriverConceptSchema.Modules
        {
            // Deduplication happens before this projection, so two distinct cover modules wrapping
            // the same module both appear here.
            get { return Modules.Select(t => t.Module); }
        }
    }
}
