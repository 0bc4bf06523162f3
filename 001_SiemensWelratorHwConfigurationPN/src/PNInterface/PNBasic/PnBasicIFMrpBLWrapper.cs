namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic
{
  using Siemens.Automation.ObjectFrame;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
  using Siemens.Welrator.HwConfiguration.Basics.Utilities;
  using Siemens.Welrator.HwConfiguration.Basics.Basics;
  using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
  using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
  using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.Roles;
  /// <summary>
  /// Basic IF Mrp Role Object Frame Wrapper
  /// </summary>
  internal class PnBasicIFMrpBLWrapper
  {
    private readonly ICoreObject m_InterfaceSubmodule;
    private readonly Dictionary<PnMrpRole, string> m_MrpRoleDict;
    /// <summary>
    /// Null when the single-argument constructor is used. Not-in-ring is then offered without
    /// asking the helper.
    /// </summary>
    private readonly Lazy<NotInRingHelper> m_NotInRingHelper;

    /// <summary>Initializes a new instance of the <see cref="PnBasicIFMrpBLWrapper"/> class.
    /// </summary>
    /// <param name="interfaceSubmodule">Basic IF module.</param>
    /// <exception cref="System.ArgumentNullException"></exception>
    public PnBasicIFMrpBLWrapper(ICoreObject interfaceSubmodule)
    {
      this.m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));

      this.m_MrpRoleDict = new Dictionary<PnMrpRole, string>();
      this.InitMrpRoleDict();
    }

    /// <summary>Initializes a new instance of the <see cref="PnBasicIFMrpBLWrapper"/> class.
    /// </summary>
    /// <param name="interfaceSubmodule">Basic IF module.</param>
    /// <exception cref="System.ArgumentNullException">
    /// interfaceSubmodule
    /// or
    /// notInRingHelper</exception>
    public PnBasicIFMrpBLWrapper(ICoreObject interfaceSubmodule, Lazy<NotInRingHelper> notInRingHelper)
        : this(interfaceSubmodule)
    {
      this.m_NotInRingHelper = notInRingHelper ?? throw new ArgumentNullException(nameof(notInRingHelper));
    }

    /// <summary>Gets the supported MRP roles from MDD.</summary>
    /// <returns>A list of named values including MrpRole values.</returns>
    public List<NamedValue> GetSupportedMrpRoles()
    {
      var namedValues = new List<NamedValue>();
      var device = this.m_InterfaceSubmodule.GetConfigObject();
      AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

      var composite = device.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
        "Xdd:PnMrpRole/Enumerated",
        attributeAccessCode,
        null);

      if (attributeAccessCode.IsOkay)
      {
        //collect supported MRP roles
        bool isNotInRing = false;
        bool isManagerAuto = false;
        int manager = -1;
        int counter = 0;

        foreach (ICompositeAttribute item in composite.Children)
        {
          // Enum.Parse ignores case and throws if a child value names no PnMrpRole. The lookup
          // below also throws for a role missing from InitMrpRoleDict.
          PnMrpRole role = (PnMrpRole)Enum.Parse(typeof(PnMrpRole), item.Value, true);

          switch (role)
          {
            case PnMrpRole.Manager:
              // This is the index of Manager in namedValues. It is valid because each child adds
              // exactly one entry before counter is incremented.
              manager = counter;
              break;

            case PnMrpRole.ManagerAuto:
              isManagerAuto = true;
              break;

            case PnMrpRole.NotInRing:
              isNotInRing = true;
              break;
          }

          namedValues.Add(new NamedValue(this.m_MrpRoleDict[role], Convert.ToUInt32(role)));

          counter++;
        }

        //remove manager if automanager is present
        if (manager != -1 && isManagerAuto)
        {
          //Workaround: use RemoveAt instead of Remove to force unboxing of uint
          namedValues.RemoveAt(manager);
        }

        //add not-in-ring as the last entry if it is not already in the list
        if (!isNotInRing)
        {
          // Null when there is no helper. It then counts as supported, so not-in-ring is appended.
          var notInRingIsSupported = this.m_NotInRingHelper?.Value?.IsSupported(device);
          if (notInRingIsSupported == null || notInRingIsSupported.Value)
          {
            namedValues.Add(new NamedValue(this.m_MrpRoleDict[PnMrpRole.NotInRing], Convert.ToUInt32(PnMrpRole.NotInRing)));
          }
        }
      }
      else
      {
        //without MRP role data only not-in-ring is offered
        namedValues.Add(new NamedValue(this.m_MrpRoleDict[PnMrpRole.NotInRing], Convert.ToUInt32(PnMrpRole.NotInRing)));
      }

      return namedValues;
    }

    /// <summary>Fills the dictionary.</summary>
    private void InitMrpRoleDict()
    {
      this.m_MrpRoleDict.Add(PnMrpRole.Client, Utility.GetResourceString("Heading_Client"));
      this.m_MrpRoleDict.Add(PnMrpRole.Manager, Utility.GetResourceString("Heading_Manager"));
      this.m_MrpRoleDict.Add(PnMrpRole.ManagerAuto, Utility.GetResourceString("Heading_ManagerAuto"));
      // The read-back role is shown under the same heading text as the automatic manager.
      this.m_MrpRoleDict.Add(PnMrpRole.ManagerReadBack, Utility.GetResourceString("Heading_ManagerAuto"));
      this.m_MrpRoleDict.Add(PnMrpRole.NotInRing, Utility.GetResourceString("Heading_NotInRing"));
    }
  }
}
