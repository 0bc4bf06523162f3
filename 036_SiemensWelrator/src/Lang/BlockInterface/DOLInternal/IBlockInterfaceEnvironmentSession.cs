/*
 * AddToEnvironment takes one IBLBlockInterface per call, BlockInterfaceFactory supplies the
 * factory, and Close ends the session.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal
{
    public interface IBlockInterfaceEnvironmentSession
    {
        IBlockInterfaceFactory BlockInterfaceFactory { get; }

        void AddToEnvironment(IBLBlockInterface blockInterface);

        void Close();
    }
}
