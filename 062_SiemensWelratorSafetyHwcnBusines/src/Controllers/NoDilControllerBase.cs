/*
 * Ties each no-dil controller's lifetime to its working context. The constructor subscribes to the
 * context's close event and loads the factory provider through the context's DLC manager. When the
 * context closes, the handler asks the controller factory to destroy this controller.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Dlc;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Controllers
{
    /// <summary>
    /// This class represents the base class of a failsafe no dil controller.
    /// </summary>
    internal class NoDilControllerBase : INoDilControllerBase
    {
        public IWorkingContext ControllerContext { get; set; }
        private INoDilFactoryProvider FactoryProvider { get; set; }

        internal NoDilControllerBase(IWorkingContext context)
        {
            ControllerContext = context;
            // The handler removes this subscription again, so each controller is destroyed at most
            // once per close.
            ControllerContext.WorkingContextClosedEvent += On_WorkingContextClosed;
            FactoryProvider = context.DlcManager.Load("Siemens.Simatic.Safety.Hwcn.BusinessLogic.Dlc.NoDilFactoryProvider") as INoDilFactoryProvider;
        }

        void On_WorkingContextClosed(object sender, EventArgs e)
        {
            ControllerContext.WorkingContextClosedEvent -= On_WorkingContextClosed;
            // If the provider DLC failed to load, nothing is destroyed and the controller is
            // simply left behind.
            if (FactoryProvider == null)
                return;
            INoDilControllerFactory factory = FactoryProvider.GetFactory<INoDilControllerFactory>();
            factory.DestroyController(this);
        }
    }
}
