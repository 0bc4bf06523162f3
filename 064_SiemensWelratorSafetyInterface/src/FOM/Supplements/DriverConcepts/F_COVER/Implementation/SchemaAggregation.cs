/*
 * Builds the channel and instance objects that the schema classes share. It turns linked core
 * objects and instance data blocks into supplement objects through the caching factory it is
 * given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.FOModel;
using Siemens.Welrator.Lang.NamedValueTypes.Interface;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    internal class SchemaAggregation : ISchemaAggregation
    {
        private readonly ISupplementCachingFailsafeObjectFactory m_FomFactory;

        public SchemaAggregation(ISupplementCachingFailsafeObjectFactory fomFactory)
        {
            // Both queries go through this factory, so it must be present when the object is
            // built.
            if (fomFactory == null)
            {
                throw new ArgumentNullException(nameof(fomFactory));
            }

            m_FomFactory = fomFactory;
        }

        public IEnumerable<ICoverChannel> GetChannels(ICoreObject functionBlockCore)
        {
            // Channel infos linked to the block core through the channel relation are collected
            // into a list, and each is wrapped as a cover channel only when the result is
            // enumerated.
            return functionBlockCore.GetLinkedObjects(FChannelInfo.InRelations.ChannelFunctionBlockToFChannelInfos)
                .ToListAndDispose()
                .Select(t => m_FomFactory.Create<ICoverChannel>(t));
        }

        public IEnumerable<IDriverConceptInstance<ICoverModule>> GetInstances(IFFunctionBlock functionBlock)
        {
            // Gives one driver concept instance for each instance data block of the function
            // block, created lazily as the sequence is enumerated.
            return functionBlock.InstanceDataBlocks.Select(t => m_FomFactory.Create<IDriverConceptInstance<ICoverModule>>(t));
        }
    }
}
