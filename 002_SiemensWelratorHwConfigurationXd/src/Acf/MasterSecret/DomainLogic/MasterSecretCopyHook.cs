using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic
{
    /// <summary>
    /// DLC for all MasterSecret specific BusinessLogic Hooks
    /// </summary>
    internal class MasterSecretCopyHook : DlcBase, ICopyHook, ICoreHook, IHookExtensionProvider
    {
        /// <summary>
        /// Position number of CPU common module.
        /// </summary>
        private const int CpuCommonSlotNumber = 5;

        /// <summary>
        /// Clone of the method.
        /// </summary>
        /// <param name="workingContext">The working context</param>
        /// <returns>The result of clone.</returns>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            // The hook holds no state, so a fresh instance is returned whatever the working
            // context is.
            return new MasterSecretCopyHook();
        }

        /// <summary>
        /// Get the hook extension Data.
        /// </summary>
        /// <param name="hookType">Hook type</param>
        /// <returns>Extension data</returns>
        object IHookExtensionProvider.GetHookExtension(Type hookType)
        {
            // This returns the hook itself for any interface it implements, and null for every
            // other type.
            if (hookType.IsInstanceOfType(this))
            {
                return this;
            }

            return null;
        }

        /// <summary>
        /// Called when the object of the owning biz type is copied via core.
        /// </summary>
        /// <param name="action">CopyObjects</param>
        /// <param name="sourceObject">sourceObject</param>
        /// <param name="targetObject">targetObject</param>
        /// <param name="copyContext">CopyContext</param>
        void ICopyHook.OnCopy(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext)
        {
            // A copy without a source object is left untouched.
            if (sourceObject == null)
            {
                return;
            }

            bool isMasterSecretSupported = false;
            // The flag starts as false, so the reset runs only when the target's attribute reads
            // as true.
            CoreAttributeAccess.GetAttribute(targetObject, "IsMasterSecretSupported", typeof(IPersistentExpandoData).FullName, out isMasterSecretSupported, false, true);
            if (isMasterSecretSupported)
            {
                var cpuCommonModule = targetObject.GetElementByPositionNumber(CpuCommonSlotNumber);
                // A target without a module at slot 5 keeps its copied values.
                if (cpuCommonModule != null)
                {
                    this.ResetMasterSecret(cpuCommonModule);
                }
            }
        }
        
        /// <summary>
        /// Method for reset Master Secret 
        /// </summary>
        /// <param name="coreObject">coreObject</param>
        private void ResetMasterSecret(ICoreObject coreObject)
        {
            // A copied device gets protection switched on and is marked as having no configured
            // password. The source's password state is never carried over.
            CoreAttributeAccess.SetAttribute(coreObject, "ProtectPlcConfiguration", typeof(IPersistentExpandoData).FullName, true);
            CoreAttributeAccess.SetAttribute(coreObject, "IsMasterSecretConfigured", typeof(IPersistentExpandoData).FullName, false);
        }
    }
}
