/*
 * Runs when an object is copied. It finds the controller targets under the source object and reads
 * the first one's SubtypeSubstitute attribute. When that subtype has its System1500, ET200SP or
 * WinAC1500 flag set, it asks the elementary data type service to create the S71500 scope in the
 * project.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.CopyHook
{
    internal class HwcnIpiProxyCopyHook : DlcBase, ICopyHook, IHookExtensionProvider
    {
        public override IDlc Clone(IWorkingContext workingContext)
        {
            return new HwcnIpiProxyCopyHook();
        }

        public void OnCopy(Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext)
        {
            if (sourceObject == null) return;
            // GetCpus loads the link navigator, queries it and unloads it again on every copy.
            IHwcnCoreObjectCollection cpuColl = GetCpus(sourceObject);
            if (cpuColl == null || cpuColl.Count == 0)
            {
                return;
            }
            string subtype;
            // Only the first controller target is checked, and if the attribute cannot be read,
            // nothing happens.
            if (CoreAttributeAccess.GetAttribute(cpuColl[0], "SubtypeSubstitute", typeof(IPersistentExpandoData).FullName, out subtype, string.Empty, false) == CoreAttributeAccess.AccessCode.Ok)
            {
                Subtype cpuSubtype = Basics.Utilities.Subtype.Get(subtype);
                if (cpuSubtype.System1500 || cpuSubtype.ET200SP || cpuSubtype.WinAC1500)
                {
                    IDlcManager dlcManager = WorkingContext.DlcManager;
                    // The service is loaded only for matching subtypes and is unloaded right after
                    // the scope call. If it does not expose IScopeManagement, the method returns
                    // early.
                    IDlc dlc = dlcManager.Load("Siemens.Automation.DomainServices.ElementaryDataTypeService", false);
                    Automation.DomainServices.IScopeManagement scopeManagement = dlc as Automation.DomainServices.IScopeManagement;
                    if (scopeManagement == null) return;
                    scopeManagement.CreateScopeInProject("S71500");
                    dlcManager.Unload(dlc);
                }
            }
        }

        /// <summary>
        /// This method returns an instance of the extension type
        /// </summary>
        /// <param name="hookType">Extension type for which the hook extension is to be returned</param>
        /// <returns>An instance of the extension type</returns>
        public object GetHookExtension(System.Type hookType)
        {
            // Returns this hook for any requested type it implements, such as ICopyHook, and
            // returns null otherwise.
            if (hookType.IsInstanceOfType(this))
                return this;
            return null;
        }

        private IHwcnCoreObjectCollection GetCpus(ICoreObject device)
        {
            IDlc dlc = WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.LinkNavigator.LinkNavigator") as IDlc;
            // The navigator is queried with the GetControllerTargetsExt rule, so the collection
            // holds the controller targets found from the given device. It may be null or empty,
            // which OnCopy treats as nothing to do.
            IHwcnCoreObjectCollection cpuColl = (dlc as ILinkNavigator).GetObjects(device, "LinkNavigator", "GetControllerTargetsExt");
            WorkingContext.DlcManager.Unload(dlc);
            return cpuColl;
        }
    }
}
