using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp.Aspect
{
  /// <summary>
  /// This class implements id diagnostic interrupts supported BL aspect of the 'IMrpInstance' domain item.
  /// </summary>
  internal class MrpInstanceDiagnosticInterruptsBLAspect : MrpInstanceBLAspectBase, IGetSetHandlerBLAspect
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="MrpInstanceDiagnosticInterruptsBLAspect"/> class.
    /// </summary>
    /// <param name="mrpInstance">The MRP instance to work with.</param>
    /// <exception cref="ArgumentNullException">Throws <c>ArgumentNullException</c> if <c>mrpInstance</c> is <c>null</c>.</exception>
    internal MrpInstanceDiagnosticInterruptsBLAspect(ICoreObject mrpInstance) : base(mrpInstance)
    {

    }
    #endregion Constructors

    #region Public Methods

    /// <summary>
    /// Gets the handler for this aspect.
    /// </summary>
    /// <param name="adapter">The adapter who called the GetHandler.</param>
    /// <returns>
    /// Returns whether the object supports Diagnostic interrupt adapter or not.
    /// </returns>
    public object GetHandler(IPropertyAdapter adapter)
    {
      // Diagnosis is stored on the interface submodule and keyed by instance number. Both values
      // are therefore resolved again on every call.
      var interfaceSubmodule = MrpInstanceNavigator.GetInterfaceSubmodule(MrpInstance);
      var currentInstanceNumber = MrpInstanceHelper.GetMrpInstanceNumber(MrpInstance);
      return MrpInstanceHelper.GetMrpDiagnosis(interfaceSubmodule, currentInstanceNumber);
    }

    /// <summary>
    /// Sets the handler for this aspect.
    /// </summary>
    /// <param name="adapter">The adapter who called the SetHandler.</param>
    /// <param name="propertyValue">The property value.</param>
    public void SetHandler(IPropertyAdapter adapter, object propertyValue)
    {
      // A value that is not a bool, including null, is ignored without an exception, and nothing
      // is written.
      if (propertyValue is bool diagCapable)
      {
        var interfaceSubmodule = MrpInstanceNavigator.GetInterfaceSubmodule(MrpInstance);
        var currentInstanceNumber = MrpInstanceHelper.GetMrpInstanceNumber(MrpInstance);
        MrpInstanceHelper.SetMrpDiagnosis(interfaceSubmodule, currentInstanceNumber, diagCapable);
      }
    }
    #endregion Public Methods
  }
}
