/*
 * Declares what a rack exposes about its layout: a map of slot widths, its last slot, the
 * positions its modules occupy, which positions hold a module, and whether its backplane is
 * active.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane.Interfaces
{
    interface IRackRole
    {
        IDictionary<int, int> SlotWidths { get; }

        int LastSlot { get; }

        IEnumerable<int> GetPositionNumbersOfModulesInRack(IConfigBase currentModule = null);

        bool IsActiveBackPlane { get; }

        bool IsModulePluggedInPositionNumber(int positionNumber);

        IList<int> GetOrderedSlotNumbers();
    }
}
