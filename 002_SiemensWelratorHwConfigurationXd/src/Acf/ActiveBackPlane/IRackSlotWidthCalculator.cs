using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane
{
    /// <summary>
    /// Computes and applies slot widths of a rack's children.
    /// </summary>
    internal interface IRackSlotWidthCalculator
    {
        /// <summary>
        /// calculates the rack slot width for rack.
        /// takes account of the deviceitemwidth of the submodules
        /// if  103B customer sets module width 1N or 2 uses cpu, the neighbour slot is set to unavailable (sets deviceItemWidth=0 for the neighbour slot)
        /// </summary>
        /// <param name="rack"></param>
        void SetChildsDeviceItemWidth(IConfigBase rack);

        /// <summary>
        /// returns list of all unsupported modules for the given source  compared to target rack roles modules (written in xml attributes )
        /// </summary>
        /// <param name="sourceRackRole"></param>
        /// <param name="targetRackRole"></param>
        /// <returns></returns>
        IEnumerable<IConfigBase> GetUnSupportedModules(IRackRole sourceRackRole, IRackRole targetRackRole);

        /// <summary>
        /// Keys are position numbers.
        /// </summary>
        IDictionary<int, IConfigBase> GetModulesWithUpdatedPositions();
    }
}
