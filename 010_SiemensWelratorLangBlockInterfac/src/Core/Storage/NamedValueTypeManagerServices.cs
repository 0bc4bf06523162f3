/*
 * Provides one shared set of services for named value type handling: a workflow handler, a type
 * data factory and validators for named value type declarations. Each service is taken from the
 * matching singleton or factory.
 */
using Siemens.Welrator.Lang.BlockInterface.Common;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
  internal class NamedValueTypeManagerServices : INamedValueTypeManagerServices
  {
    #region -------------------------------- properties ---

    /// <summary>
    /// The single shared instance; the private constructor prevents any other instance from being
    /// created.
    /// </summary>
    public static NamedValueTypeManagerServices Instance { get; } = new NamedValueTypeManagerServices();

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Returns an instance of IVersionElementWorkflowHandler interface.
    /// <returns> A VersionElementWorkflowHandler instance.</returns>
    /// </summary>
    //--------------------------------------------------------------------------------
    public IVersionElementWorkflowHandler VersionElementWorkflowHandlerInstance
    {
      get { return VersionElementWorkflowHandler.Instance; }
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   TypeDataFactory parameter object.
    /// </summary>
    /// <returns>TypeDataFactory parameter object.</returns>
    //--------------------------------------------------------------------------------
    public ITypeDataFactory TypeDataFactoryInstance
    {
      get { return Common.TypeDataFactory.Instance; }
    }

    #endregion ----------------------------- properties ---

    #region ---------------------------- construction ---

    private NamedValueTypeManagerServices() : base()
    {
    }

    #endregion ------------------------- construction ---

    /// <summary>
    /// Rejects a null declaration with ArgumentNullException before asking the validation factory
    /// for a validator.
    /// </summary>
    public IExternalTypeDataValidator GetNamedValueTypeDataValidator(IDeclaration declaration)
    {
      if (declaration == null)
        throw new System.ArgumentNullException("declaration");

      return ExternalTypeDataValidationFactory.Instance.GetNamedValueTypeValidator(declaration);
    }
  }
}
