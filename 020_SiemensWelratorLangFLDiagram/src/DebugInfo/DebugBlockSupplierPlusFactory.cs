using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Runtime;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>The debug block supplier factory built on Dlc architecture.</summary>
    internal class DebugBlockSupplierPlusFactory : AbstractDlc, IDebugBlockSupplierPlusFactory
    {
        /// <summary>
        /// Create a new block debug supplier.
        /// </summary>
        /// <param name="debuggingServices">the session dependent services</param>
        /// <returns>The block debug supplier.</returns>
        public IDebugBlockSupplier CreateDebugBlockSupplier(IDebuggingServices debuggingServices)
        {
            if (debuggingServices == null)
            {
                throw new ArgumentNullException("debuggingServices");
            }
            // Each call creates a new supplier from the session's lookup, call path and breakpoint
            // services; nothing is cached.
            return
                new PlusDebugBlockSupplier(
                    debuggingServices.GetReverseLookupService(),
                    debuggingServices.GetCallPathService(),
                    debuggingServices.GetBreakPointsService());
        }

        /// <summary> Perform the real NewInstance job, like creating aggregate objects, clone other aggregate's etc.
        /// NewInstance has already been checked, that the new instance is a brand new one instead of MySelf. 
        /// </summary>
        /// <returns>The dlc instance.</returns>
        protected override IDlc OnRequestNewInstance()
        {
            // Every request returns a fresh factory, so instances share no state.
            return new DebugBlockSupplierPlusFactory();
        }
    }
}
