using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PvcHelpers;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>Creates the property view controller of a controller interface's PROFINET pages.</summary>
    internal static class PnIOIFCentralPvcFactory
    {
        /// <summary>
        /// The controller interface's view controller for the dialog and its tree anchors. The page extensions are
        /// those the interface reported; the controller builds its pages from the dialog's own description.
        /// </summary>
        internal static PnIOIFCentralPvc GetPnIOIFCentralPvc(IConfigBase interfaceSubmodule, string dialogId, IList<string> treeAnchors,
            IServiceProvider viewContext, IEnumerable<IPvcPageExtension> pvcExtensions)
        {
            return new PnIOIFCentralPvc(interfaceSubmodule, dialogId, treeAnchors, viewContext);
        }
    }
}
