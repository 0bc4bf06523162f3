/*
 * Presents a failsafe function block as a classic-driver schema. It exposes the block, the classic
 * modules of its CPU, and one classic-driver instance supplement for each instance data block.
 * Both sequences are lazy LINQ projections, so each enumeration reads the CPU or block again.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic.Implementation
{
    internal class ClassicDriverSchema : SupplementBase<IFFunctionBlock>, IClassicDriverSchema
    {
        public ClassicDriverSchema(IFFunctionBlock fObject, ISupplementCachingFailsafeObjectFactory fomFactory)
            : base(fObject, fomFactory)
        {
        }

        public IFFunctionBlock Block
        {
            get { return FObject; }
        }

        public IEnumerable<IClassicModule> Modules
        {
            get { return FObject.FCpu.FModules.Select(t => t.GetDriverConceptModule<IClassicModule>()); }
        }

        IEnumerable<IDriverConceptInstance<IClassicModule>> IDriverConceptSchema<IClassicModule>.Instances
        {
            get { return Instances; }
        }

        /// <summary>
        /// The non-generic interface view unwraps each classic module back to its underlying
        /// failsafe module.
        /// </summary>
        IEnumerable<IFModule> IDriverConceptSchema.Modules
        {
            get { return Modules.Select(t => t.Module); }
        }

        public IEnumerable<IClassicDriverInstance> Instances
        {
            get { return FObject.InstanceDataBlocks.Select(t => FomFactory.Create<IClassicDriverInstance>(t)); }
        }
    }

}
