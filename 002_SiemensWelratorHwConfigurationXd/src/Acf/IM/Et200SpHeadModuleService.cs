/*
 * Realigns the modules of an ET200AL partner rack when a link is created on a head module.
 * OnLinkCreatedForWrite finds the IM module in the head module's container and stops if its online
 * target reports a state other than Untracked or Tracked. It then reaches the partner rack through
 * the IM port of the module's first linked element. Finally it shifts that rack's modules to start
 * at the module's ET200ALRackStartPositionNumber attribute, unless the rack already starts there.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    /// <summary>
    /// Realigns the modules of the ET200AL partner rack when a head module link is created.
    /// </summary>
    public class Et200SpHeadModuleService : ConfigServiceBase<Et200SpHeadModuleService>
    {
        /// <summary>
        /// The online service identifier
        /// </summary>
        private const string PEOnlineServiceID = "Siemens.Automation.DomainServices.OnlineService";

        public override void OnLinkCreatedForWrite(ObjectId objectId, ICoreObject item, string tag, IChangedLinks changedLinks)
        {
            if (!DeviceItemType.IsHeadmodule(item))
            {
                return;
            }
            // GetSenderModule returns the first IM item among the data links of the head module's
            // container, or null when there is none.
            ICoreObject headModule = GetSenderModule(item);
            if (headModule == null)
            {
                return;
            }
            IConfigBase module = ET200AlHelper.GetConfigObject(headModule);
            // Any online state other than Untracked or Tracked counts as online, so position
            // numbers are left untouched.
            if (IsOnline(headModule, module.HwcnBasicsFacade))
            {
                return;
            }

            IConfigObjectCollection collection = module.LinkAccess.GetLinkedObjects((int)HWObjectData.Elements, null);
            IConfigBase rack = null;
            if (collection.Count > 0)
            {
                // Only the first linked element is used; GetPartnerRack gives null when that
                // element has no IM port ACF or no partner.
                rack = ET200AlHelper.GetPartnerRack(collection[0]);
            }
            // The start number reads -99 when the attribute is unset. For example, with lowest 2
            // and start 2 the method returns; with start 5, modules at 2,3,4 move to 5,6,7.
            if (rack == null || AttributeUtilities.GetLowestAvailablePositionNumber(rack) == ET200AlHelper.GetET200ALRackStartPositionNumber(module))
            {
                return;
            }
            ET200AlHelper.MoveModules(rack, ET200AlHelper.GetET200ALRackStartPositionNumber(module));
        }

        private ICoreObject GetSenderModule(ICoreObject headModule)
        {
            ICoreObject dap = headModule.GetContainer();
            if(dap == null)
            {
                return null;
            }
            // Only data links are scanned, and the first IM item found wins.
            using (ICoreObjectCollection coll = dap.GetLinkedObjects(HWObjectData.Elements, GetLinkedObjectsFlags.DataLinks))
            {
                foreach (ICoreObject item in coll)
                {
                    if (DeviceItemType.Get(item).IM)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        private bool IsOnline(ICoreObject coreObject, IHwcnBasicsFacade hwcnFacade)
        {
            IOnlineService onlineService = hwcnFacade.WorkingContext.DlcManager.Load(PEOnlineServiceID) as IOnlineService;
            // Only the first online target is checked; having no target or no online service
            // counts as offline.
            IHwcnCoreObjectCollection collection = hwcnFacade.LinkNavigator.GetObjects(coreObject, "LinkNavigator", "GetOnlineTarget");
            if (collection != null && collection.Count > 0 && onlineService != null)
            {
                switch (onlineService.GetOnlineState(collection[0]))
                {
                    case TargetOnlineState.Untracked:
                    case TargetOnlineState.Tracked:
                        {
                            break;
                        }
                    default:
                        return true;
                }
            }
            return false;
        }
    }
}
