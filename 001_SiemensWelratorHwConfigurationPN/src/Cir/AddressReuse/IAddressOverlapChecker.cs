/*
 * Declares two checks. IAddressOverlapChecker compares found address entries for a new module id
 * against input and output maps keyed by uint, and returns overlapping and possibly overlapping
 * addresses through four out lists. IAddressReuseChecker checks a controller's configuration
 * against a reference.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.JController;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse
{
    internal interface IAddressOverlapChecker
    {
        void CheckAddressOverlap(IEnumerable<IPropertyContainer> foundAddressList,ModuleId newId, Dictionary<uint, ModuleId> inAddressList, Dictionary<uint, ModuleId> outAddressList, out IList<int> overlappingInAddressList, out IList<int> overlappingOutAddressList, out IList<int> possiblyOverlappingInAddressList, out IList<int> possiblyOverlappingOutAddressLis);
    }
    internal interface IAddressReuseChecker
    {
        void CheckConfigurationAgainstReference(ICoreObject controller);
    }
}
