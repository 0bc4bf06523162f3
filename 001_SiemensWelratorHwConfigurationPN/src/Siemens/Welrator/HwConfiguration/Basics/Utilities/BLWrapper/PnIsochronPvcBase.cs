using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>
    /// The property view of the isochronous mode (of a controller or an interface): it reads and writes the business
    /// logic's properties through the BL service of the name given, which the derived controller disposes.
    /// </summary>
    public abstract class PnIsochronPvcBase : PropertyViewControllerBase
    {
        private const string BLServiceFactoryId = "Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory";

        protected PnIsochronPvcBase(IConfigBase configObject, string dialogId, IList<string> treeAnchors, string blServiceName)
            : base(configObject, string.Empty, dialogId, treeAnchors)
        {
            IBLServiceFactory factory = configObject?.HwcnBasicsFacade?.WorkingContext?.DlcManager.Load(BLServiceFactoryId) as IBLServiceFactory;
            BLService = factory?.GetBLService<IStatefulBehavior>(configObject, blServiceName);
        }

        /// <summary>The business logic of the object; null where no factory is loaded.</summary>
        protected IBLService BLService { get; }

        /// <summary>Has the Ti and To inputs read their values and states again.</summary>
        protected virtual void RefreshTiToInputs()
        {
        }
    }
}
