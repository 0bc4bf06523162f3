/*
 * Contract for renumbering positions: with no input, for a given list of virtual submodules, or
 * within one virtual module.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect._Interface
{
    internal interface IReArrangePositionNumbersBLAlspect
    {
        void ReArrangePositionNumbers();

        void ReArrangePositionNumbers(IList<IConfigBase> virtualSubmodules);

        void ReArrangePositionNumbersOfModule(IConfigBase virtualModule);
    }
}
