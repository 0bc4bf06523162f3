/*
 * Declares a void check for one logical element; moduleId defaults to null, so callers may omit
 * it.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse
{
    internal interface ILogicalElementChecker
    {
        void CheckLogicalElement(ICoreObject logicalElement, int ioSystemNumber, int stationNumber, bool isProfinet, ModuleId moduleId = null);
    }
}
