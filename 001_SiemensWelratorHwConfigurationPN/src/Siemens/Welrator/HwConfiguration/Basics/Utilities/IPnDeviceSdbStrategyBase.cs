/*
 * Supplies a PN device's layout to its strategy: modules and submodules as plain objects, slot and
 * ident numbers, APIs, IRT mode, and PDIR data per slot and subslot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface IPnDeviceSdbStrategyBase
    {
        ushort GetBlockVersion(int blocktyp);

        IList<object> GetSubmodules(object module);

        ushort GetSlotNumber(object module);

        byte[] GetPDIRData(int slotNumber, int subSlotNumber);

        IList<object> GetModules();

        ushort GetIrtMode();

        uint GetIdentNumber(object module);

        /// <summary>
        /// Besides the subslot data, it hands back the subslot number through the out parameter.
        /// </summary>
        byte[] GetConfigurationSubslotData(object module, object submodule, long api, out int subslotNumber);

        uint[] GetAPIs();
    }
}
