/*
 * Gives a block interface builder the declaration it works on and a factory for compile
 * validators. The declaration is fixed when the service is constructed. The validator factory is
 * created on first access and then kept for the life of the service.
 */
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.DataAccess;
using Siemens.Welrator.Lang.BlockInterface.Core.Ipl;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.DOLExternalStubs.Block;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.SubParts;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.TypeData;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
  /// <summary>
  /// Implementation of <see cref="BlockInterfaceBuilder.IService"/> used by the ordinary compile process.
  /// </summary>
  internal class BlockInterfaceBuilderService : BlockInterfaceBuilder.IService
  {
    #region Fields
    private ICompileValidatorFactory m_CompileValidatorFactory;
    #endregion

    #region Properties
    /// <summary>
    /// The first read creates a CompileValidatorFactory and stores it; later reads return that same
    /// instance, so the validators the factory caches are shared by everyone using this service.
    /// </summary>
    public ICompileValidatorFactory CompileValidatorFactory => m_CompileValidatorFactory ?? (m_CompileValidatorFactory = new CompileValidatorFactory());

    public IDeclaration Declaration { get; }
    #endregion

    #region ctor
    public BlockInterfaceBuilderService(IDeclaration declaration)
    {
      Declaration = declaration;
    }
    #endregion
  }
}
