using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp.Aspect
{
  /// <summary>
  /// Base class for BL aspects of the 'IMrpInstance' domain item.
  /// </summary>
  internal abstract class MrpInstanceBLAspectBase
  {
    #region Fields

    /// <summary>
    /// These are resolved on first access and then reused. A value that resolves to null is looked
    /// up again on the next access.
    /// </summary>
    private IHwcnDomainManagementProvider m_HwcnDomainManagementProvider;
    private IMrpInstanceHelperInternal m_MrpInstanceHelperInternal;
    private IMrpInstanceNavigator m_MrpInstanceNavigator;

    #endregion Fields
    #region Properties

    /// <summary>
    /// Gets the MRP instance.
    /// </summary>
    /// <value>
    /// The MRP instance.
    /// </value>
    protected ICoreObject MrpInstance { get; }

    /// <summary>
    /// Gets the HWCN domain management provider.
    /// </summary>
    /// <value>
    /// The HWCN domain management provider.
    /// </value>
    protected IHwcnDomainManagementProvider HwcnDomainManagementProvider
    {
      get
      {
        // The provider comes from the working context of MrpInstance. Reading either helper
        // property forces this lookup first.
        return m_HwcnDomainManagementProvider
          ?? (m_HwcnDomainManagementProvider = GeneralUtilities.GetWorkingContext(MrpInstance).DlcResolver.Get<IHwcnDomainManagementProvider>());
      }
    }

    /// <summary>
    /// Gets service classes for helper methods.
    /// </summary>
    /// <value>
    /// Helper service provider for internal standard domain management operations.
    /// </value>
    protected IMrpInstanceHelperInternal MrpInstanceHelper
    {
      get
      {
        // The helper and the navigator both depend on HwcnDomainManagementProvider. Each is
        // fetched once and then reused.
        return m_MrpInstanceHelperInternal
          ?? (m_MrpInstanceHelperInternal = HwcnDomainManagementProvider.GetDomainManagementFeature<IMrpInstanceHelperInternal>());
      }
    }

    /// <summary>
    /// Gets the MRP instance navigator.
    /// </summary>
    /// <value>
    /// The MRP instance navigator.
    /// </value>
    protected IMrpInstanceNavigator MrpInstanceNavigator
    {
      get
      {
        return m_MrpInstanceNavigator
          ?? (m_MrpInstanceNavigator = HwcnDomainManagementProvider.GetDomainManagementFeature<IMrpInstanceNavigator>());
      }
    }

    #endregion Properties
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="MrpInstanceBLAspectBase"/> class.
    /// </summary>
    /// <param name="mrpInstance">The MRP instance to work with.</param>
    /// <exception cref="ArgumentNullException">Throws <c>ArgumentNullException</c> if <c>mrpInstance</c> is <c>null</c>.</exception>
    protected MrpInstanceBLAspectBase(ICoreObject mrpInstance)
    {
      // The base class checks for null once here, so derived aspects can use MrpInstance without
      // checking it again.
      MrpInstance = mrpInstance ?? throw new ArgumentNullException(nameof(mrpInstance));
    }

    #endregion Constructors
  }
}
