using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic.Implementation
{
    /// <summary>
    /// The classic driver concept's view of an F-module (ClassicModuleBuilder builds it for classic CPUs): the driver
    /// instance data block its module info links (070's classic driver blocks model links it under
    /// FModuleInfoToCoverInstanceDataBlock; ClassicDriverInstance follows the same link back), and that block's function
    /// block as the driver schema.
    /// </summary>
    internal class ClassicModule : ModuleBase, IClassicModule
    {
        public ClassicModule(IFModule fObject, ISupplementCachingFailsafeObjectFactory fomFactory)
            : base(fObject, fomFactory)
        {
        }

        public IFModule Module
        {
            get { return FObject; }
        }

        public bool HasUserRelevantInstance
        {
            get { return GetInstanceCore() != null; }
        }

        public IDriverConceptInstance UserRelevantInstance
        {
            get { return FomFactory.Create<IClassicDriverInstance>(GetInstanceCore()); }
        }

        public bool HasDriverSchema
        {
            get { return HasUserRelevantInstance && UserRelevantInstance.Block.HasFunctionBlock; }
        }

        public IClassicDriverSchema DriverSchema
        {
            get { return FomFactory.Create<IClassicDriverSchema>(UserRelevantInstance.Block.FunctionBlock); }
        }

        public bool HasUserRelevantSchema
        {
            get { return HasDriverSchema; }
        }

        public IDriverConceptSchema UserRelevantSchema
        {
            get { return DriverSchema; }
        }

        /// <summary>
        /// Valid for as long as the CPU stays classic (the builder's condition).
        /// </summary>
        protected override bool IsValidCachedFor(ITypeInformation cpuType)
        {
            return cpuType.IsClassic;
        }

        private ICoreObject GetInstanceCore()
        {
            // Null when there is no module info or it links no driver instance data block.
            ICoreObject moduleInfo = ModuleInfoCore;
            ICoreObject instanceCore;
            if (moduleInfo != null && moduleInfo.TryGetLinkedObject(FModuleInfo.FModuleInfoToCoverInstanceDataBlock, out instanceCore))
            {
                return instanceCore;
            }
            return null;
        }
    }
}
