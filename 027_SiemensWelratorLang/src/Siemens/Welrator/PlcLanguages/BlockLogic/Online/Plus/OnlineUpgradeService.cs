/*
 * Starts a deferred upgrade for an object being loaded from the device. It hands the upgrade
 * service the version recorded for the online object together with the current project version.
 * The two public overloads differ only in where they find that version, the locater and the
 * object. One reads a "CompatibilityVersion" expando string and builds a locater from the working
 * context. The other converts the object's compatibility version and uses the object's own locater
 * and core object. Both lead into the private overload, which loads the service by name and passes
 * the OnlineUpgradeWhileLoad scenario.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Basics;
using System;
using Siemens.Welrator.PlcLanguages.Upgrade;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus
{
    /// <summary>Service that upgrades online Blocks when needed</summary>
    internal static class OnlineUpgradeService
    {
        /// <summary>Checks if an upgrade is required and executes it</summary>
        /// <param name="onlineObject">Reference to online project object</param>
        /// <param name="workingContext">Current <see cref="IWorkingContext"/></param>
        /// <param name="objectToUpgrade">Object to upgrade</param>
        public static void RunDeferredUpgrade(ICoreObject onlineObject, 
                                              IWorkingContext workingContext, 
                                              ICoreObject objectToUpgrade)
        {
            // The default is null when the expando value is absent, and new Version(null) in the
            // private overload then throws ArgumentNullException.
            var onlineVersionString = onlineObject.GetIECPLExpandoData<string>("CompatibilityVersion", null);
            RunDeferredUpgrade(onlineVersionString, new DlcLocater(workingContext), objectToUpgrade);
        }

        public static void RunDeferredUpgrade(IIECPLObject onlineObject)
        {
            // The pre-release part is stripped, the value is mapped through
            // ProjectVersionUtil.ToVersion and turned back into a string, so both overloads pass
            // the private method the same text form.
            var onlineVersionString = ProjectVersionUtil.ToVersion(onlineObject.ObjectState.CompatibilityVersion.WithoutPreRelease()).ToString();
            // The cast requires the object to also implement IBusinessLogicObject; otherwise it
            // throws InvalidCastException.
            RunDeferredUpgrade(onlineVersionString, onlineObject.DlcLocater(), ((IBusinessLogicObject)onlineObject).CoreObject);
        }

        private static void RunDeferredUpgrade(string onlineVersionString, DlcLocater dlcLocater, ICoreObject objectToUpgrade)
        {
            // The string must hold two to four numeric parts, such as "16.0", or the constructor
            // throws.
            Version onlineVersion = new Version(onlineVersionString);
            Version currentCorrespondingProjectVersion = ProjectVersionConstants.Current;
            var rp = dlcLocater.LoadDlc<IDeferredUpgradeService>("Siemens.Welrator.Lang.Upgrade.DeferredUpgradeService");
            // No comparison is made here, so even equal versions are passed on to the service.
            rp.Upgrade(objectToUpgrade, new DeferredUpgradeInfo(DeferredUpgradeScenario.OnlineUpgradeWhileLoad, onlineVersion, currentCorrespondingProjectVersion));
        }
    }
}
