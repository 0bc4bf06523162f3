/*
 * Assigns a uint local id to one IMember, the only operation this upgrade contract offers.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Services
{
    public interface IBlockInterfaceUpgrade
    {
        void SetLocalId(IMember member, uint localId);
    }
}
