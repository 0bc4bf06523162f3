/*
 * Computes slot layouts for a rack exchange from module and rack roles. Modules are read through
 * an IRackNavigator bound to one rack and wrapped in IModuleRole objects from the factory. The
 * calculator can list the modules that would span several target slots without room. It can also
 * compute compacted position numbers and ask each module to set its own device item width. No
 * state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane.Interfaces;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane
{
    internal class RackSlotWidthCalculator : IRackSlotWidthCalculator
    {
        private readonly IRoleCreatorFactory m_RoleCreatorFactory;
        private readonly IRackNavigator m_RackNavigator;

        internal RackSlotWidthCalculator(IRoleCreatorFactory roleCreatorFactory, IRackNavigator rackNavigator)
        {
            m_RoleCreatorFactory = roleCreatorFactory;
            m_RackNavigator = rackNavigator;
        }

        void IRackSlotWidthCalculator.SetChildsDeviceItemWidth(IConfigBase rack)
        {
            if (rack == null)
            {
                throw new ArgumentNullException("rack");
            }

            IHwcnBasicsFacade basicsFacade = rack.ConfigObject.HwcnBasicsFacade;
            // Modules come unsorted from the navigator's rack, and the rack argument is only
            // passed on as the Rack argument. A fresh method data object is built for each module.
            foreach (IConfigBase module in m_RackNavigator.GetModules(false))
            {
                IMethodData data = basicsFacade.CreateMethodData();
                data.Name = "SetModuleDeviceItemWidth";
                data.Arguments.Add("Rack", rack);
                module.BaseActions.CallMethod(data);
            }
        }

        IEnumerable<IConfigBase> IRackSlotWidthCalculator.GetUnSupportedModules(IRackRole sourceRackRole,IRackRole targetRackRole)
        {
            IList<IConfigBase> unSupportedModules = new List<IConfigBase>();
            IDictionary<int,int> targetSlotMapping  = targetRackRole.SlotWidths;
            // A target without slot widths yields no unsupported modules.
            if (targetSlotMapping.Count == 0)
            {
                return unSupportedModules;
            }
            // A module at the target's last slot is reported whenever it needs more than one slot,
            // because IsSlotAvailableForExchange fails there.
            int requiredEndPosition = targetRackRole.LastSlot;
            foreach (IConfigBase module in m_RackNavigator.GetModules(true))
            {
                IModuleRole moduleRole = m_RoleCreatorFactory.CreateRole<IModuleRole>(module);
                if (targetSlotMapping.ContainsKey(moduleRole.PositionNumber))
                {

                    // Example: module width 3 at a position whose target slot width is 2 gives
                    // ceiling(1.5) = 2, so the next position must be free in the source rack.
                    if (CalculateDeviceItemWidth(targetSlotMapping, moduleRole.PositionNumber,
                                moduleRole.ModuleWidth) > 1)
                    {
                        if (!IsSlotAvailableForExchange(sourceRackRole, requiredEndPosition, moduleRole.PositionNumber))
                        {
                            unSupportedModules.Add(module);
                        }
                    }
                }
            }
            return unSupportedModules;
        }

        IDictionary<int, IConfigBase> IRackSlotWidthCalculator.GetModulesWithUpdatedPositions()
        {
            IConfigObjectCollection modules = m_RackNavigator.GetModules(true);
            IDictionary<int, IConfigBase> modulesWithUpdatedPositions = new Dictionary<int, IConfigBase>();
            for (int index = 0; index < modules.Count; index++)
            {
                IConfigBase currentModule = modules[index];
                int positionNumber =
                    m_RoleCreatorFactory.CreateRole<IModuleRole>(currentModule).PositionNumber;
                // The first module in sorted order keeps its position and anchors the rest.
                if (modulesWithUpdatedPositions.Count == 0)
                {
                    modulesWithUpdatedPositions.Add(positionNumber, currentModule);
                }
                else
                {
                    IConfigBase previousModule = modules[index - 1];
                    IModuleRole previousModuleRole =
                        m_RoleCreatorFactory.CreateRole<IModuleRole>(previousModule);
                    if (previousModuleRole.DeviceItemWidth > 0)
                    {
                        // Example: the previous module is at 2 with width 2, so it ends at 3. A
                        // current module at 5 leaves a gap of 2, so with last key 2 it moves to 4.
                        // The gap after the occupied end is kept, measured from the predecessor's
                        // computed position.
                        int endPositionNumber = previousModuleRole.PositionNumber +
                                                previousModuleRole.DeviceItemWidth - 1;
                        int substractValue = positionNumber - endPositionNumber;
                        int lastAddedModule = modulesWithUpdatedPositions.Keys.Last();
                        int newPosition = lastAddedModule + substractValue;
                        modulesWithUpdatedPositions.Add(newPosition, currentModule);
                    }
                    else
                    {
                        modulesWithUpdatedPositions.Add(positionNumber, currentModule);
                    }
                }
            }

            return modulesWithUpdatedPositions;
        }

        private bool IsSlotAvailableForExchange(IRackRole rackRole, int requiredEndPosition, int currentSlot)
        {
            int nextSlot = currentSlot + 1;
            // The next slot is checked only in the source rack; the target enters only through
            // requiredEndPosition.
            return (currentSlot != requiredEndPosition && !rackRole.IsModulePluggedInPositionNumber(nextSlot));
        }

        private int CalculateDeviceItemWidth(IDictionary<int, int> slotMapping, int positionNumber,
            int moduleWidth)
        {
            int deviceItemWidth = 1;
            // The result stays 1 for a non-positive module width, a position missing from the map
            // or a non-positive slot width, which also avoids dividing by zero.
            if (moduleWidth > 0 && slotMapping.ContainsKey(positionNumber) && slotMapping[positionNumber] > 0)
            {
                deviceItemWidth = (int)Math.Ceiling(((double)moduleWidth / (double)slotMapping[positionNumber]));
            }
            return deviceItemWidth;
        }
    }
}
