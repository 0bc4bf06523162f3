using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp.Aspect
{
  /// <summary>
  /// This class implements the number BL aspect of the 'IMrpInstance' domain item.
  /// </summary>
  internal class MrpInstanceNumberBLAspect : Common.Aspect._Interface.IBLAspect, IGetHandlerBLAspect
  {
    #region Constants
    /// <summary>
    /// This class does not derive from MrpInstanceBLAspectBase. The helper is passed in by the
    /// container instead of being resolved here.
    /// </summary>
    private readonly ICoreObject m_MrpInstance;
    private readonly IMrpInstanceHelperInternal m_MrpInstanceHelperInternal;
    #endregion Constants

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="MrpInstanceNumberBLAspect"/> class.
    /// </summary>
    /// <param name="mrpInstance">The MRP instance to work on.</param>
    /// <param name="mrpInstanceHelperInternal">The MRP instance helper internal.</param>
    /// <exception cref="ArgumentNullException">
    /// Throws <c>ArgumentNullException</c> if <c>mrpInstance</c> is <c>null</c>.
    /// Throws <c>ArgumentNullException</c> if <c>mrpInstanceHelperInternal</c> is <c>null</c>.
    /// </exception>
    public MrpInstanceNumberBLAspect(ICoreObject mrpInstance, IMrpInstanceHelperInternal mrpInstanceHelperInternal)
    {
      // Both arguments are checked at construction, so a missing helper fails here rather than in
      // the first GetHandler call.
      m_MrpInstance = mrpInstance ?? throw new ArgumentNullException(nameof(mrpInstance));
      m_MrpInstanceHelperInternal = mrpInstanceHelperInternal ?? throw new ArgumentNullException(nameof(mrpInstanceHelperInternal));
    }
    #endregion Constructors

    #region Public Methods

    /// <summary>
    /// Gets the handler.
    /// </summary>
    /// <param name="adapter">The adapter.</param>
    /// <returns>Mrp instance number.</returns>
    public object GetHandler(IPropertyAdapter adapter)
    {
      // The number is read on every call and is not cached.
      return m_MrpInstanceHelperInternal.GetMrpInstanceNumber(m_MrpInstance);
    }
    #endregion Public Methods
  }
}
