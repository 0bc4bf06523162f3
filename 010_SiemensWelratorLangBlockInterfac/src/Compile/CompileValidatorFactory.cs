/*
 * Hands out the resolved symbol validator and the structure depth validator. Each is created on
 * its first request, and every later call returns the cached instance, so one factory shares a
 * single validator of each kind among all its callers.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
  /// <summary>
  /// Provides validator used in block interface compile.
  /// </summary>
  internal class CompileValidatorFactory : ICompileValidatorFactory
  {
    #region Fields
    private IResolvedSymbolValidator       m_ResolvedSymbolValidator;
    private IStructureDepthValidator m_StructureDepthValidator;
    #endregion

    #region Implementation of ICompileValidatorFactory

    public IResolvedSymbolValidator CreateResolvedSymbolValidator()
    {
      return m_ResolvedSymbolValidator ?? (m_ResolvedSymbolValidator = new ResolvedSymbolValidator());
    }

    public IStructureDepthValidator CreateStructureDepthValidator()
    {
      return m_StructureDepthValidator ?? (m_StructureDepthValidator = new StructureDepthValidator());
    }
    #endregion
  }
}
