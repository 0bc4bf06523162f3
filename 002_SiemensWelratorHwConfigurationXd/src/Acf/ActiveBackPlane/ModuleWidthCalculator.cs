using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane
{
    /// <summary>
    /// Decides whether a module fits at a slot of a rack with slots of different widths, and how many slots it takes
    /// there: its device item width is its own width divided by the width of its first slot, rounded up (1 where either
    /// width is not known, as in a rack without slot widths). A module fits where all the slots it takes are slots of
    /// the rack and no other module takes one of them.
    /// </summary>
    internal class ModuleWidthCalculator : IModuleWidthCalculator
    {
        private readonly int m_PositionNumber;
        private readonly IRackRole m_RackRole;
        private readonly IModuleRole m_ModuleRole;

        internal ModuleWidthCalculator(int positionNumber, IRackRole rackRole, IModuleRole moduleRole)
        {
            m_PositionNumber = positionNumber;
            m_RackRole = rackRole ?? throw new ArgumentNullException("rackRole");
            m_ModuleRole = moduleRole ?? throw new ArgumentNullException("moduleRole");
        }

        public bool IsModuleAllowed()
        {
            // A module already plugged at the slot does not block itself.
            IEnumerable<int> ownSlots = m_ModuleRole.PositionNumber == m_PositionNumber
                ? SlotsFrom(m_PositionNumber, m_ModuleRole.DeviceItemWidth)
                : Enumerable.Empty<int>();
            return Fits(m_PositionNumber, m_RackRole.GetPositionNumbersOfModulesInRack().Except(ownSlots));
        }

        public bool IsModuleExchangeAllowed(IModuleRole previousModuleRole)
        {
            // The module takes the place of the previous one, so the slots that one takes are free for it.
            IEnumerable<int> previousSlots = previousModuleRole == null
                ? Enumerable.Empty<int>()
                : SlotsFrom(previousModuleRole.PositionNumber, previousModuleRole.DeviceItemWidth);
            return Fits(m_PositionNumber, m_RackRole.GetPositionNumbersOfModulesInRack().Except(previousSlots));
        }

        public void UpdateDeviceItemWidth()
        {
            m_ModuleRole.DeviceItemWidth = CalculateDeviceItemWidth(m_PositionNumber);
        }

        public bool IsValidSlotAssigned(IEnumerable<int> existingModulesPositionNumbers, IModuleRole previousModuleRole)
        {
            return Fits(m_PositionNumber, existingModulesPositionNumbers);
        }

        public int GetValidSlot(IEnumerable<int> existingModulesPositionNumbers, IModuleRole previousModuleRole)
        {
            // The search starts at the slot of the module pasted before, so the pasted modules keep their order;
            // -1 where no slot fits.
            int firstSlot = previousModuleRole == null ? int.MinValue : previousModuleRole.PositionNumber;
            foreach (int slot in m_RackRole.GetOrderedSlotNumbers().Where(s => s >= firstSlot))
            {
                if (Fits(slot, existingModulesPositionNumbers))
                {
                    return slot;
                }
            }
            return -1;
        }

        private bool Fits(int startSlot, IEnumerable<int> occupiedSlots)
        {
            IList<int> rackSlots = m_RackRole.GetOrderedSlotNumbers();
            IList<int> occupied = (occupiedSlots ?? Enumerable.Empty<int>()).ToList();
            foreach (int slot in SlotsFrom(startSlot, CalculateDeviceItemWidth(startSlot)))
            {
                // A rack that names no slots (a rack type) takes every slot up to its last one.
                bool isRackSlot = rackSlots.Count == 0 ? slot <= m_RackRole.LastSlot : rackSlots.Contains(slot);
                if (!isRackSlot || occupied.Contains(slot))
                {
                    return false;
                }
            }
            return true;
        }

        private int CalculateDeviceItemWidth(int startSlot)
        {
            IDictionary<int, int> slotWidths = m_RackRole.SlotWidths;
            int moduleWidth = m_ModuleRole.ModuleWidth;
            if (moduleWidth > 0 && slotWidths.TryGetValue(startSlot, out int slotWidth) && slotWidth > 0)
            {
                return (int)Math.Ceiling((double)moduleWidth / slotWidth);
            }
            return 1;
        }

        private static IEnumerable<int> SlotsFrom(int startSlot, int width)
        {
            return Enumerable.Range(startSlot, Math.Max(width, 1));
        }
    }
}
