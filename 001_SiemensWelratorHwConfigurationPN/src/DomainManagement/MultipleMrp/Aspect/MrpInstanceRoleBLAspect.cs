using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using PnMrpRole = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnMrpRole;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp.Aspect
{
  /// <summary>
  /// This class implements role supported BL aspect of the 'IMrpInstance' domain item.
  /// </summary>
  internal class MrpInstanceRoleBLAspect : MrpInstanceBLAspectBase, IGetSetHandlerBLAspect
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="MrpInstanceRoleBLAspect"/> class.
    /// </summary>
    /// <param name="mrpInstance">The MRP instance to work with.</param>
    /// <exception cref="ArgumentNullException">Throws <c>ArgumentNullException</c> if <c>mrpInstance</c> is <c>null</c>.</exception>
    internal MrpInstanceRoleBLAspect(ICoreObject mrpInstance) : base(mrpInstance)
    {
    }
    #endregion Constructors

    #region Public Methods

    /// <summary>
    /// Gets the handler.
    /// </summary>
    /// <param name="adapter">The adapter.</param>
    /// <returns>The handler for role with MRP state manager, MRP client and no role as options.</returns>
    public object GetHandler(IPropertyAdapter adapter)
    {
      // The role enum is returned as its underlying integer value for the scripting interface.
      return Convert.ToInt32(MrpInstanceHelper.GetMultipleRole(MrpInstance), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Sets the handler.
    /// </summary>
    /// <param name="adapter">The adapter.</param>
    /// <param name="propertyValue">The property value.</param>
    public void SetHandler(IPropertyAdapter adapter, object propertyValue)
    {
      // Only a boxed int is accepted. Any other type, including other numeric types, is ignored
      // without an exception.
      if (propertyValue == null || !(propertyValue is int))
      {
        return;
      }

      var role = Convert.ToInt32(propertyValue, CultureInfo.InvariantCulture);
      // The supported roles depend on this instance and are fetched before the range check.
      IList<PnMrpRole> supportedRoles = MrpInstanceHelper.GetSupportedMrpRoles(MrpInstance);

      // An integer that is not a defined PnMrpRole value raises the same user exception as an
      // unsupported role. The message carries the raw number.
      if (Enum.IsDefined(typeof(PnMrpRole), role))
      {
        var newRole = (PnMrpRole) role;
        // A role that is defined but not supported by this instance is rejected before anything is
        // written.
        if (!supportedRoles.Contains(newRole))
        {
          throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_MrpRoleNotSupported", (MultilingualText) role.ToString(CultureInfo.InvariantCulture));
        }
        var interfaceSubmodule = MrpInstanceNavigator.GetInterfaceSubmodule(MrpInstance);
        var miMrp = MrpInstanceHelper.GetMrpInstanceNumber(MrpInstance); 
        // The role is written on the interface submodule for this instance number.
        MrpInstanceHelper.SetMrpRole(newRole, interfaceSubmodule, miMrp);
        return;
      }

      throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_MrpRoleNotSupported", (MultilingualText) role.ToString(CultureInfo.InvariantCulture));
    }
    #endregion Public Methods
  }
}
