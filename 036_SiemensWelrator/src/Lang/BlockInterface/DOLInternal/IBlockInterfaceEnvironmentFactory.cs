/*
 * Hands out three objects through parameterless methods: a block interface environment session, a
 * data block blob generator and a configured types generator session. Because no arguments are
 * passed, anything they depend on has to come from the factory itself.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.ConfiguredTypes;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.DataBlockBlobs;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using IECPL = Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal
{
    public interface IBlockInterfaceEnvironmentFactory
    {
        IBlockInterfaceEnvironmentSession CreateBlockInterfaceEnvironmentSession();

        IDataBlockBlobGenerator CreateDataBlockBlobGenerator();

        IConfiguredTypesGeneratorSession CreateConfiguredTypesGeneratorSession();
    }
}
