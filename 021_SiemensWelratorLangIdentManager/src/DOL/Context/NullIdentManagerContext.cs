using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block.Interfaces;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.TagServiceEncapsulatingModule;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Context
{
  /// <summary>
  /// "Null" Implementation for <see cref="IIdentManagerContextInternal"/>
  /// </summary>
  /// <remarks> Singleton</remarks>
  /// <remarks> Robust: Returns always true.</remarks>
  /// <remarks> Robust: Returns always empty strings abd null objects</remarks>
  /// <remarks> Robust: Throw no exceptions for any request</remarks>
  internal sealed class NullIdentManagerContext : IIdentManagerContextInternal, ITagContextProvider
  {
    /// <summary>
    /// The null <see cref="IIdentManagerContextInternal"/>  instance
    /// </summary>

    public static readonly IIdentManagerContextInternal Null = new NullIdentManagerContext();

    /// <summary>
    /// Every member is fixed at construction so the single shared instance never changes and no
    /// request on it throws.
    /// </summary>
    private NullIdentManagerContext()
    {
      Target = TargetInfoUsingObjectFrame.Null;
      Block = BlockInfo.Null;
      IdentLookupBehaviour = IdentManagerStrategies.Default;
      // No external context exists for the null context; callers must not dereference this value.
      ExternalContext = null;
      // A fixed name makes this context recognisable in debug output next to generated debug
      // texts.
      InternalDebugIdentification = "NullIdentManagerContext";
      // Undefined context type lets callers tell this context apart from block or container
      // contexts.
      ContextType = IdentManagerContextType.Undefined;
      UnitService = ImUnitService.Default;
    }
    #region IIdentManagerContext Members

    /// <summary>
    /// Set once to the default strategies; never replaced.
    /// </summary>
    public IdentManagerStrategies IdentLookupBehaviour { get; }

    /// <summary>
    /// Gets the target.
    /// </summary>
    /// <value>
    /// The target.
    /// </value>
    public ITargetInfo Target { get; }

    /// <summary>
    /// Gets the block.
    /// </summary>
    /// <value>
    /// The block.
    /// </value>
    public IBlockInfo Block { get; }

    /// <summary>
    /// Gets the name of the context object.
    /// </summary>
    /// <value>
    /// The name of the context object.
    /// </value>
    public string ContextObjectName { get; } = string.Empty;

    /// <summary>
    /// Gets the type of the context.
    /// </summary>
    /// <value>
    /// The type of the context.
    /// </value>
    public IdentManagerContextType ContextType { get; }

    /// <summary>
    /// Gets the external context.
    /// </summary>
    /// <value>
    /// The external context.
    /// </value>
    public IIdentManagerContext ExternalContext { get; }

    /// <summary>
    /// Gets the internal debug identification.
    /// </summary>
    /// <value>
    /// The internal debug identification.
    /// </value>
    public string InternalDebugIdentification { get; }

    /// <summary>
    /// Gets the context object.
    /// </summary>
    /// <value>
    /// The context object.
    /// </value>
    public ICoreObject ContextObject
    {
      // Always null: there is no context object behind the null context.
      get { return null; }
    }

    /// <summary>
    /// Gets the ic client context.
    /// 
    /// Manager handling services.
    /// </summary>
    public ICoreObject IdentManagerRoot
    {
      // Always null: the null context has no ident manager root.
      get { return null; }
    }

    /// <summary>
    /// Gets the state of the ident manager root.
    /// </summary>
    /// <returns>State of the ident manager root</returns>
    public IdentManagerRootState GetIdentManagerRootState()
    {
      // Reports no root state, matching the null root above.
      return IdentManagerRootState.None;
    }

    /// <summary>
    /// Returns, if this context is valid for further usage in the client.
    /// </summary>
    /// <returns> <c>True</c> </returns>
    public bool IsValid()
    {
      // Reports valid so clients keep working with it instead of failing; the null context itself
      // is a usable fallback.
      return true;
    }

    /// <summary>
    /// Refreshes the unit informaion.
    /// </summary>
    public void RefreshUnitInfo()
    {
    }

    /// <summary>
    /// Resets the unit informaion.
    /// </summary>
    public void ResetUnitInfo()
    {
    }

    /// <summary>
    /// Gets the version aware ident service provider.
    /// </summary>
    /// <value>The version aware ident service provider.</value>
    public IIdentServiceProvider VersionAwareIdentServiceProvider
    {
      // Always null: no version-aware ident service is offered by the null context.
      get { return null; }
    }

    /// <summary>
    /// Gets the unit service.
    /// </summary>
    /// <value>The unit service.</value>
    public IImUnitService UnitService { get; }

    /// <summary>
    /// Gets the context object instance for tag creation.
    /// The root object may be invalid after creation or destruction of tags
    /// </summary>
    /// <value>The tag creation root.</value>
    public ICoreObject TagCreationRoot
    {
      // Always null: tags cannot be created against the null context.
      get { return null; }
    }

    /// <summary>
    /// Gets a value indicating whether [local block interface access is supported].
    /// </summary>
    /// <value>
    /// <c>true</c> if [local block interface access is supported]; otherwise, <c>false</c>.
    /// </value>
    public bool IsLocalBlockInterfaceAccessSupported
    {
      // Local block interface access is always refused here.
      get { return false; }
    }

    /// <summary>
    /// Gets the namespace of context object.
    /// </summary>
    /// <value>The namespace of context object.</value>
    public string NamespaceOfContextObject
    {
      // Empty strings rather than null keep string handling in callers free of null checks.
      get { return string.Empty; }
    }

    /// <summary>
    /// Gets the name of the entity of context object.
    /// </summary>
    /// <value>
    /// The name of the entity of context object.
    /// </value>
    public string EntityNameOfContextObject
    {
      get { return string.Empty; }
    }


    #endregion
  }
}
