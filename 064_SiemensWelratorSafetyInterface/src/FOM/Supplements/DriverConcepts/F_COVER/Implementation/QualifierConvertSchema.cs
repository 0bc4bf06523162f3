/*
 * Presents a function block as a qualifier convert schema. Its channels are the cover channels
 * that the shared schema aggregation finds linked to the block. Its modules are derived from those
 * channels rather than looked up on their own, and its instances come from the same aggregation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.NamedValueTypes.Interface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    internal class QualifierConvertSchema : SupplementBase<IFFunctionBlock>, IQualifierConvertSchema
    {
        private readonly ISchemaAggregation m_SchemaAggregation;

        public QualifierConvertSchema(IFFunctionBlock fObject, ISupplementCachingFailsafeObjectFactory fomFactory,
            ISchemaAggregation schemaAggregation)
            : base(fObject, fomFactory)
        {
            // A null aggregation is rejected here, because Channels, Modules and Instances all
            // depend on it.
            m_SchemaAggregation = schemaAggregation ?? throw new ArgumentNullException(nameof(schemaAggregation));
        }

        public IEnumerable<ICoverChannel> Channels => m_SchemaAggregation.GetChannels(CoreObject);

        public IFFunctionBlock Block => FObject;

        /// <summary>
        /// Several channels can sit on one module, so Distinct keeps each equal cover module once;
        /// for example, channels on modules A, A and B give A and B.
        /// </summary>
        public IEnumerable<ICoverModule> Modules => Channels.Select(t => t.CoverModule).Distinct();

        public IEnumerable<IDriverConceptInstance<ICoverModule>> Instances =>
            m_SchemaAggregation.GetInstances(FObject);

        /// <summary>
        /// Maps the distinct cover modules to their hardware modules for the interface view.
        /// </summary>
        IEnumerable<IFModule> IDriverConceptSchema.Modules => Modules.Select(t => t.Module);
    }
}
