/*
 * Declares lookups of a controller's OB infos, where the controller is picked by its name: one OB
 * by name, all OBs, or only those whose OBType is in a filter.
 */
using Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal.PlusOB
{
    /// <summary>
    /// The obaccess, as its users call it.
    /// </summary>
    public interface IOBAccess
    {
        IOBInfo FindOBByName(string obName,string controllerName);

        IEnumerable<IOBInfo> GetAllOBs(string controllerName);

        /// <summary>
        /// The filter is a set of OB types to keep.
        /// </summary>
        IEnumerable<IOBInfo> GetAllOBsFiltered(string controllerName,IEnumerable<OBType> filter);
    }
}
