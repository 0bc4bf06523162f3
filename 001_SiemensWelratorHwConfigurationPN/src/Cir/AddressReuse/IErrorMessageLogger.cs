/*
 * Declares two reports for a device item with its new ModuleId: reused addresses with their list
 * and input flag, or a reused slot; either may be a warning.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse
{
    internal interface IErrorMessageLogger
    {
        void LogAddressReuseError(IConfigBase deviceItem, ModuleId newId, IList<int> addressList, bool isInput, bool isWarning);
        void LogSlotReuseError(IConfigBase deviceItem, ModuleId newId, bool isWarning);
    }
}
