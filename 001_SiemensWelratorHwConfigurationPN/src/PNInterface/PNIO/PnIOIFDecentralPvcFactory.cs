using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PvcHelpers;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>Creates the property view controller of a device interface's PROFINET pages.</summary>
    internal static class PnIOIFDecentralPvcFactory
    {
        /// <summary>
        /// The device interface's view controller for the dialog and its tree anchors. The page extensions are
        /// those the interface reported; the controller builds its pages from the dialog's own description.
        /// </summary>
        internal static PnIOIFDecentralPvc GetPnIOIFDecentralPvc(IConfigBase interfaceSubmodule, string dialogId, IList<string> treeAnchors,
            IServiceProvider viewContext, IEnumerable<IPvcPageExtension> pvcExtensions)
        {
            return new PnIOIFDecentralPvc(viewContext, interfaceSubmodule, dialogId, treeAnchors);
        }
    }
}
