/*
 * Wraps a failsafe instance data block as a classic-driver supplement and finds the module it
 * covers by following two links: from the block's core object to a linked module-info object, then
 * from that info to the device item data. HasModule and Module each repeat this lookup on every
 * access instead of caching it.
 */
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic.Implementation
{
    internal class ClassicDriverInstance : SupplementBase<IFInstanceDataBlock>, IClassicDriverInstance
    {
        public ClassicDriverInstance(IFInstanceDataBlock fObject, ISupplementCachingFailsafeObjectFactory fomFactory) 
            : base(fObject, fomFactory)
        {
        }
        
        public bool HasModule
        {
            get { return GetModuleCore() != null; }
        }

        public IClassicModule Module
        {
            get { return FomFactory.Create<IClassicModule>(GetModuleCore()); }
        }

        public IFInstanceDataBlock Block
        {
            get { return FObject; }
        }

        /// <summary>
        /// Returns null when no module info is linked or when the info has no device item link.
        /// SingleOrDefault throws if the block is linked to more than one module info.
        /// </summary>
        private ICoreObject GetModuleCore()
        {
            var moduleInfo = CoreObject.GetLinkedObjects(FModuleInfo.InRelations.CoverInstanceDataBlockToFModuleInfo).ToListAndDispose().SingleOrDefault();

            ICoreObject moduleCore;
            // When no module is found, Module passes null to the factory.
            if (moduleInfo != null && moduleInfo.TryGetLinkedObject(FModuleInfo.FModuleInfoToDeviceItemData, out moduleCore))
            {
                return moduleCore;
            }
            return null;
        }
    }
}
