/*
 * Gives a config object Name attribute handling and import-or-migration finalization. InitAcf
 * hooks FinalizeInit onto the base actions and registers GetName and SetName for the Name
 * attribute, unless the context is temporary. PrepareRemove unhooks FinalizeInit under the same
 * checks. FinalizeInit passes the object itself to MigrationUtilities as its
 * IFinalizeImportOrMigration implementation.
 */
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    [Siemens.Welrator.HwConfiguration.Basics.Acf.Acf("AcfPnHeadsubmoduleBase", 10, 5, 0, 0)]
    public class AcfPnHeadsubmoduleBase : Siemens.Welrator.HwConfiguration.Basics.Acf.AcfSingletonBase, IFinalizeImportOrMigration
    {
        public AcfPnHeadsubmoduleBase(IAcfInfo acfInfo)
          : base(acfInfo)
        {
        }

        public override void InitAcf(IAcfManager mgr)
        {
            // A null manager makes the whole call a no-op, so base initialization is skipped too.
            if (mgr == null)
                return;
            base.InitAcf(mgr);
            // In a temporary context base init has run, but neither the event hook nor the Name
            // callbacks are installed.
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
                return;
            if (mgr.BaseActions != null)
            {
                mgr.BaseActions.FinalizeInit += new ActionInitEventHandler(this.FinalizeInit);
            }
            mgr.ConfigObject.AttributeAccess.RegisterForGetAnyAttribute<string>("Name", new GetAnyAttributeCallback<string>(this.GetName));
            mgr.ConfigObject.AttributeAccess.RegisterForSetAnyAttribute<string>("Name", new SetAnyAttributeCallback<string>(this.SetName), false);
        }

        public override void PrepareRemove(IAcfManager mgr)
        {
            if (mgr == null)
                return;
            base.PrepareRemove(mgr);
            // In a temporary context InitAcf subscribed nothing, so there is nothing to detach.
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
                return;
            IBaseActions baseActions = mgr.ConfigObject.BaseActions;
            if (baseActions == null)
                return;
            // A new delegate with the same target and method compares equal to the one added
            // earlier, so this removes that subscription.
            baseActions.FinalizeInit -= new ActionInitEventHandler(this.FinalizeInit);
        }

        private void FinalizeInit(object sender, ActionInitEventArgs eventArgs)
        {
            IActionData actionData = eventArgs.ActionData;
            // Without action data there is nothing to finalize, so the event is ignored.
            if (actionData == null)
                return;
            MigrationUtilities.FinalizeImportOrMigration(actionData, (IFinalizeImportOrMigration)this);
        }

        private string GetName(
          IConfigObject configAttributes,
          IAttributeProperties properties,
          AttributeAccessCode accessCode,
          string defaultValue)
        {
            // The name comes from the container of the underlying core object. If any argument is
            // null, the caller's default is returned.
            if (configAttributes != null && properties != null && accessCode != null)
                return AttributeUtilities.GetName(NavigationUtilities.GetContainer(configAttributes.ConfigObject.CoreObject));
            return defaultValue;
        }

        /// <summary>
        /// The body is empty, so a Name write routed here leaves the object unchanged whether or
        /// not checkOnly is set.
        /// </summary>
        private void SetName(
          IInternalAttributeAccess configAttributes,
          IAttributeProperties attributeProperties,
          AttributeAccessCode accessCode,
          string newValue,
          bool checkOnly)
        {
        }

        public IConfigObject GetObjectToSetUploadImportAttribute(
          IConfigBase configObject,
          string attributeName)
        {
            // Only these four names map to the passed object itself. For example, "Bus_Length"
            // returns configObject, and any other name returns null.
            if (attributeName == "Interference_Frequency_Suppression" || attributeName == "Bus_Length" || (attributeName == "Slot_Reference_Junction" || attributeName == "Input_Reference_Junction"))
                return (IConfigObject)configObject;
            return (IConfigObject)null;
        }

        public bool CheckAndSetSpecialUploadImportAttribute(
          IConfigBase configObject,
          string attributeName,
          object attributeValue)
        {
            // Returns false for every attribute, so no value gets special handling here.
            return false;
        }

        public void FurtherNecessaryFinalizations(IConfigBase configObject)
        {
        }
    }
}
