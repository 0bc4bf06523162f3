using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1
{
    /// <summary>
    /// Update the flag pnObjectOnly of the redundant partner IM modules.
    /// </summary>
    public class RedundantIMDeleteService : DlcBase, IDeletingHook, IHookExtensionProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RedundantIMDeleteService"/> class.
        /// </summary>
        protected RedundantIMDeleteService()
        {
        }

        /// <summary>
        /// Clone Self
        /// </summary>
        /// <param name="workingContext">new workingContext</param>
        /// <returns>Cloned Service</returns>
        public override Siemens.Automation.Basics.IDlc Clone(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            // The clone is attached to the given working context, so it does not share this
            // instance's context.
            RedundantIMDeleteService clone = new RedundantIMDeleteService();
            ((Siemens.Automation.Basics.IDlc)clone).Attach(workingContext);
            return clone;
        }

        /// <summary>
        /// Returns a hook implementation of the type that is requested.
        /// </summary>
        /// <param name="hookType">The type of the requested hook client interface.</param>
        /// <returns>If the requested interface type matches the one there then 'this'.</returns>
        object IHookExtensionProvider.GetHookExtension(Type hookType)
        {
            // Returns this service for any hook interface it implements, such as IDeletingHook,
            // and null for all other types.
            if (hookType.IsInstanceOfType(this))
            {
                return this;
            }

            return null;
        }

        /// <summary>
        /// Re-flags the IO device connectors of the deleted head module's redundant partner.
        /// Nothing changes when the deleted object is not a head module that supports redundant
        /// IMs, because the device index then stays empty and PositionOf yields None.
        /// </summary>
        void IDeletingHook.OnDeleting(ICoreObject deletedObject, IDeleteContext deleteContext)
        {
            IRedundantIMSupportedChecker redundantIMChecker = new RedundantIMSupportedChecker(deletedObject);
            IRedundantIMDevice device = new RedundantIMDevice(deletedObject, redundantIMChecker);
            device.Init();
            RedundantIMESObjectOnlySetter deleter = new RedundantIMESObjectOnlySetter(deletedObject, device);
            deleter.Reset();
        }
   }
}
