/*
 * Creates VatMonitorService instances for a controller target. It loads the variable table service
 * by its id and hands over its own working context. Attach refuses every context except a project
 * view context.
 */
using System;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
    internal class VatMonitorServiceFactory : DlcBase, IVatMonitorServiceFactory
    {
        #region IVatMonitorServiceFactory-Members
        public IVatMonitorService Create(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            IVatService vatService = LoadByDlcId<IVatService>(DlcIds.Iecpl.Debug.VatService);

            // A fresh service is built on each call and the factory keeps no reference to it, so
            // the caller owns it and must dispose it.
            VatMonitorService result = new VatMonitorService(controllerTarget, vatService, this.WorkingContext);

            return result;
        }

        protected override void Attach()
        {
            base.Attach();
            IWorkingContext context = WorkingContext;
            // All three conditions must hold: environment Project, scope "Project" and a view
            // context. Anything else throws, and the message names the actual values.
            bool viewWorkingContext = context.WorkingContextEnvironment == WorkingContextEnvironment.Project
                && context.IsViewContext
                && context.Scope == "Project";
            if (!viewWorkingContext)
            {
                throw new VatServiceInvalidOperationException("The parameter shall be defined with WorkingContextEnvironment='Project', Scope='Project' and IsViewContext='true' but was WorkingContextEnvironment='" + context.WorkingContextEnvironment.ToString() + "', Scope='" + context.Scope + "' and IsViewContext='" + context.IsViewContext.ToString() + "'");
            }
        }

        #endregion
    }
}
