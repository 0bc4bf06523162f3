/*
 * Extends the read-only bit address view with mutation: adding a module by ObjectId, adding an
 * address with its info, and clearing all entries.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.SafetyDiversity
{
    internal interface IModifiableDiverseModuleBitAddresses : IDiverseModuleBitAddresses
    {
        void Add(ObjectId id, IDiverseFModule diverseFModule);
        void Add(DiverseModuleBitAddress diverseModuleBitAddress, IDiverseModuleBitAddressInfo bitAddressInfo);
        void Clear();
    }
}
