/*
 * Declares one step that determines and returns the diverse module bit addresses.
 */
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.SafetyDiversity
{
    internal interface IDiverseModuleDeterminer
    {
        IDiverseModuleBitAddresses Determine();
    }
}
