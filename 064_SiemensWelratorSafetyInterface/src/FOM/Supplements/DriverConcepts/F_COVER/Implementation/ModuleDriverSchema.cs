/*
 * Presents a function block as a module driver schema. The modules it drives are found by going
 * from the block's info object, through its linked module info objects, to cover modules built
 * from them. Its instances come from the shared schema aggregation. Each read of Modules or
 * Instances repeats the lookup, because nothing is cached in this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.FOModel;
using Siemens.Welrator.Lang.NamedValueTypes.Interface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
using Siemens.Welrator.Safety.Model;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    internal class ModuleDriverSchema : SupplementBase<IFFunctionBlock>, IModuleDriverSchema
    {
        private readonly IToModuleSchema m_ToModuleSchema;
        private readonly ISchemaAggregation m_SchemaAggregation;

        public ModuleDriverSchema(IFFunctionBlock fObject, ISupplementCachingFailsafeObjectFactory fomFactory,
            IToModuleSchema toModuleSchema, ISchemaAggregation schemaAggregation)
            : base(fObject, fomFactory)
        {
            // Both collaborators are required, so a null one fails here at construction rather
            // than on the first read of Modules or Instances.
            m_ToModuleSchema = toModuleSchema ?? throw new ArgumentNullException(nameof(toModuleSchema));
            m_SchemaAggregation = schemaAggregation ?? throw new ArgumentNullException(nameof(schemaAggregation));
        }

        public IFFunctionBlock Block => FObject;

        public IEnumerable<ICoverModule> Modules
        {
            get
            {
                ICoreObject blockInfo = m_ToModuleSchema.GetFBlockInfoCore(CoreObject);
                // The module infos linked to the block info through the driver-schema relation are
                // gathered into a list and turned into cover modules in one call.
                return m_ToModuleSchema.GetCoverModulesFromModuleInfos(
                    blockInfo.GetLinkedObjects(FModuleInfo.InRelations.BlockInfoDriverSchemasToFModuleInfo)
                        .ToListAndDispose());
            }
        }

        /// <summary>
        /// The interface view yields the hardware module behind each cover module, in the same
        /// order.
        /// </summary>
        IEnumerable<IFModule> IDriverConceptSchema.Modules => Modules.Select(t => t.Module);

        public IEnumerable<IDriverConceptInstance<ICoverModule>> Instances =>
            m_SchemaAggregation.GetInstances(FObject);
    }
}
