using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices
{
    /// <summary>
    /// adds handling of connected interfaces and supplies them with context information
    /// </summary>
    class PNInterfaceCompileBehavior : CompileCacheBehavior
    {
        /// <summary>
        /// Constructor for creating the interface instance with it corresponding behavior
        /// associates the default behavior and corresponding PNInterfaceCompileBehavior for the PNInterface
        /// </summary>
        /// <param name="behaviorManager">behavior manager, tigthly coupled the related behaviors via this class</param>
        protected PNInterfaceCompileBehavior(IBehaviorManager behaviorManager)
            : base(behaviorManager)
        {
        }

        /// <summary>
        /// Stores the compile data of the interface and of its linked central and decentral interfaces.
        ///	Overrides the corresponding method of "CompileCacheBehavior" base class.
        /// </summary>
        public override void StoreData()
        {
            // The interface's own data is stored first, then the data of any linked interfaces.
            base.StoreData();

            // Lookups are by link name. Either link may be absent, and then no store happens for
            // that side.
            var centralParent = BLService.GetLinkedBLService(BLService.CoreObject, "ITypedModelObjectCentralInterface", null, false);
            var decentralParent = BLService.GetLinkedBLService(BLService.CoreObject, "ITypedModelObjectDecentralInterface", null, false);
            if (centralParent != null)
            {
                // Assumes a linked service always provides ICompileCacheBehavior; a missing
                // behavior would leave tnBehavior null.
                var tnBehavior = centralParent.GetService<ICompileCacheBehavior>();
                tnBehavior.StoreData();
            }
            if (decentralParent != null)
            {
                var tnBehavior = decentralParent.GetService<ICompileCacheBehavior>();
                tnBehavior.StoreData();
            }
            return;
        }
    }
}
