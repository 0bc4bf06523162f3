using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp.Aspect
{
  /// <summary>
  /// This class implements the name BL aspect of the 'IMrpInstance' domain item.
  /// </summary>
  internal class MrpInstanceNameBLAspect : IGetHandlerBLAspect
  {
    #region Constants
    /// <summary>
    /// This class does not derive from MrpInstanceBLAspectBase and holds only the instance.
    /// </summary>
    private readonly ICoreObject m_MrpInstance;
    #endregion Constants

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="MrpInstanceNameBLAspect"/> class.
    /// </summary>
    /// <param name="mrpInstance">The MRP instance to work on.</param>
    /// <exception cref="ArgumentNullException">Throws <c>ArgumentNullException</c> if <c>mrpInstance</c> is <c>null</c>.</exception>
    public MrpInstanceNameBLAspect(ICoreObject mrpInstance)
    {
      m_MrpInstance = mrpInstance ?? throw new ArgumentNullException(nameof(mrpInstance));
    }
    #endregion Constructors

    #region Public Methods

    /// <summary>
    /// Gets the handler.
    /// </summary>
    /// <param name="adapter">The adapter.</param>
    /// <returns>The instance of MRP</returns>
    public object GetHandler(IPropertyAdapter adapter)
    {
      // Returns String.Empty when the Name attribute cannot be read.
      return ((IConfigObject)m_MrpInstance.GetConfigObject())
        .AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), String.Empty);
    }
    #endregion Public Methods
  }
}
