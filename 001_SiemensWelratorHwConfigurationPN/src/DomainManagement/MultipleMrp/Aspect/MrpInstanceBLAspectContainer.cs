using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp.Aspect
{
  /// <summary>
  /// This class encapsulates all attribute aspects of the <see cref="IMrpInstance"/> domain item.
  /// </summary>
  internal class MrpInstanceBLAspectContainer : MrpInstanceBLAspectBase, IMrpInstanceBLAspectContainer
  {
    #region Fields
    /// <summary>
    /// Each aspect is created on its first property access and reused for the lifetime of this
    /// container.
    /// </summary>
    private IGetHandlerBLAspect m_MrpInstanceNameBLAspect;
    private IGetHandlerBLAspect m_MrpInstanceNumberBLAspect;
    private IGetSetHandlerBLAspect m_MrpInstanceDiagnosticInterruptsBLAspect;
    private IGetSetHandlerBLAspect m_MrpInstanceRoleBLAspect;
    #endregion Fields

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="MrpInstanceBLAspectContainer"/> class.
    /// </summary>
    /// <param name="mrpInstance">The MRP instance to work with.</param>
    /// <exception cref="ArgumentNullException">Throws <c>ArgumentNullException</c> if <c>mrpInstance</c> is <c>null</c>.</exception>
    internal MrpInstanceBLAspectContainer(ICoreObject mrpInstance) : base(mrpInstance)
    {
    }
    #endregion Constructors

    #region Properties

    /// <summary>
    /// Gets the name BL aspect of the 'IMrpInstance' domain item.
    /// </summary>
    public IGetHandlerBLAspect MrpInstanceNameBLAspect => m_MrpInstanceNameBLAspect
      ?? (m_MrpInstanceNameBLAspect = new MrpInstanceNameBLAspect(MrpInstance));

    /// <summary>
    /// Gets the number BL aspect of the 'IMrpInstance' domain item.
    /// </summary>
    public IGetHandlerBLAspect MrpInstanceNumberBLAspect => m_MrpInstanceNumberBLAspect
      ?? (m_MrpInstanceNumberBLAspect = new MrpInstanceNumberBLAspect(MrpInstance, MrpInstanceHelper));

    /// <summary>
    /// Gets the diagnostic interrupts BL aspect of the 'IMrpInstance' domain item.
    /// </summary>
    public IGetSetHandlerBLAspect MrpInstanceDiagnosticInterruptsBLAspect =>
      m_MrpInstanceDiagnosticInterruptsBLAspect
      ?? (m_MrpInstanceDiagnosticInterruptsBLAspect = new MrpInstanceDiagnosticInterruptsBLAspect(MrpInstance));

    /// <summary>
    /// Gets the role BL aspect of the 'IMrpInstance' domain item.
    /// </summary>
    public IGetSetHandlerBLAspect MrpInstanceRoleBLAspect => m_MrpInstanceRoleBLAspect
      ?? (m_MrpInstanceRoleBLAspect = new MrpInstanceRoleBLAspect(MrpInstance));

    #endregion Properties

    #region Public Methods

    /// <summary>
    /// Indicates that the ability of a diagnostic interrupt is available.
    /// </summary>
    /// <returns><c>true</c> the ability of a diagnostic interrupt is available.</returns>
    public bool DiagnosticInterruptsAvailable()
    {
      // Both conditions must hold: a role other than None, and at least one selected ring port
      // that can diagnose link state. When the role is None, the ports are never queried.
      return MrpInstanceHelper.GetMultipleRole(MrpInstance) != AttributeValues.PnMrpRole.PnMrpRoleNone && RingPortHasDiagCapability();
    }

    /// <summary>
    /// Indicates the multiple MRP ring is administrated in redundancy with another ring, like fast-switch-over.
    /// </summary>
    /// <returns>
    /// <c>true</c> The MRP ring is administrated in redundancy with another ring.
    /// </returns>
    public bool AlternativeRedundancy()
    {
      // The flag is read from the interface submodule that owns the instance, not from the
      // instance itself. It falls back to false when the attribute cannot be read.
      return ((IConfigObject)MrpInstanceNavigator.GetInterfaceSubmodule(MrpInstance).GetConfigObject())
        .AttributeAccess.GetAnyAttribute<bool>("PnAlternativeRedundancy", new AttributeAccessCode(), false);
    }

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Ring ports have the capability of sending diagnostics or not.
    /// </summary>
    /// <returns><c>true</c> The MRP ring port has the capability to send diagnostic interrupts.</returns>
    private bool RingPortHasDiagCapability()
    {
      // An empty selection of ports yields false.
      var portsColl = MrpInstanceHelper.GetSelectedPorts(MrpInstance);
      foreach (ICoreObject port in portsColl)
      {
        var acQualifier = new AttributeAccessCode();
        // A port without this attribute falls back to 0 and counts as not capable. Any non-zero
        // value counts as capable.
        var lacDiagValue = ((IConfigObject)port.GetConfigObject()).AttributeAccess.GetAnyAttribute<uint>("PnLinkStateDiagnosisCapability", acQualifier, 0u);
        // The first capable port is enough, and the remaining ports are not read.
        if (lacDiagValue != 0)
        {
          return true;
        }
      }
      return false;
    }
    #endregion Private Methods
  }
}
