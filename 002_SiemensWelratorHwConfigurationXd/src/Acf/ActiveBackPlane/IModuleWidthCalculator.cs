using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane
{
    /// <summary>
    /// Decides module placement and widths in racks with half-width and full-width slots.
    /// </summary>
    internal interface IModuleWidthCalculator
    {
        /// <summary>
        /// check whether a module is supported for rack (user wants to insert given module)
        /// fullSlotRegExpForEnableNeighbourGroupSlot regular expression is used to check if the modules is full width for enabling/disabling neighbour slot
        /// if module could be inserted in neighbour slot width setting fullSlotRegExpForEnableNeighbourGroupSlot (1| 2C, 2E) to enabling neighbour slot
        /// else (user want to insert half width module widthSetting  (1N|2 | 4) ) neighbour slot will be disabled with modulewidthcalculator.UpdateModuleWidth()
        /// </summary>
        /// <returns></returns>
        bool IsModuleAllowed();

        /// <summary>
        /// check whether a module is supported for rack (user wants to exchange given module)
        /// </summary>
        /// <returns></returns>
        bool IsModuleExchangeAllowed(IModuleRole previousModuleRole);

        /// <summary>
        /// updates the deviceItemWidth of the module instantiated in accordance with the half module width setting
        /// if 1N is used as setting the left deviceItemWidth of the neighbour slot changes from 0 to 1
        /// if 4 is used as the setting for a right neighbour slot the deviceItemWidth changes from 0 to 4
        /// </summary>
        void UpdateDeviceItemWidth();

        /// <summary>
        /// check whether there are modules whith invalid deviceitem width assigned
        /// (user might exchange module in between, which causes devieItemWidth mismatch)
        /// </summary>
        /// <param name="existingModulesPositionNumbers"></param>
        /// <returns></returns>
        bool IsValidSlotAssigned(IEnumerable<int> existingModulesPositionNumbers, IModuleRole previousModuleRole);

        /// <summary>
        /// return new valid slot if user exchanges the current module but the slot in the sequence is invalid
        /// </summary>
        /// <param name="existingModulesPositionNumbers"></param>
        /// <returns></returns>
        int GetValidSlot(IEnumerable<int> existingModulesPositionNumbers, IModuleRole previousModuleRole);
    }
}
