/*
 * Adapts IIECPLObject instances to make-state queries and updates on their CoreObject. Make-level
 * flags go through the make utilities, and the interface state is read from an attached IMakeData
 * attribute set. The class holds no state, so one shared instance is exposed.
 */
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.Make.DOL;
using Siemens.Welrator.Lang.Make.Services.Context;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using Make = Siemens.Welrator.Lang.Make;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake
{
  internal class CoreObjectAccess : ICoreObjectAccess
  {
    /// <summary>
    /// The constructor is private, so this property is the only way to obtain the accessor.
    /// </summary>
    public static ICoreObjectAccess Instance { get; } = new CoreObjectAccess();

    private CoreObjectAccess() { }

    public void SetMakeLevel(IIECPLObject iecplObject, MakeLevel makeLevel)
    {
      Make.MakeUtilities.SetMakeLevel(iecplObject.CoreObject, makeLevel, true);
    }

    public MakeLevel GetMakeLevel(IIECPLObject iecplObject)
    {
      return Make.MakeUtilities.GetMakeLevel(iecplObject.CoreObject);
    }

    public InterfaceState GetInterfaceState(IIECPLObject iecplObject)
    {
      // A missing object or CoreObject is rejected here, whereas IsDeleted treats it as deleted.
      if (iecplObject?.CoreObject == null)
        throw new ArgumentNullException(nameof(iecplObject));

      var makeData = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions.TryGetAttributeSet<IMakeData>(iecplObject.CoreObject);

      // An object without an IMakeData attribute set is reported as not compiled instead of
      // failing.
      if (makeData == null)
        return InterfaceState.NotCompiled;

      return makeData.InterfaceState;
    }

    public void RemoveMakeLevel(IIECPLObject iecplObject, MakeLevel makeLevel)
    {
      // Passes false where SetMakeLevel passes true, so the same utility call both sets and clears
      // the given level.
      Make.MakeUtilities.SetMakeLevel(iecplObject.CoreObject, makeLevel, false);
    }

    public bool ShouldMakeInterfaceWithIdents(IIECPLObject iecplObject)
    {
      return MakeUtil.ShouldMakeInterfaceWithIdents(iecplObject.CoreObject);
    }

    public bool HasMakeLevelRelevantForInterfaceCompile(IIECPLObject iecplObject)
    {
      var makeLevel = Make.MakeUtilities.GetMakeLevel(iecplObject.CoreObject);

      // True if any one of the three flags is present in the object's make level.
      return Make.MakeUtilities.Has(makeLevel, MakeLevel.InterfaceMayHaveChanged)
          || Make.MakeUtilities.Has(makeLevel, MakeLevel.InterfaceToCheck)
          || Make.MakeUtilities.Has(makeLevel, MakeLevel.BlockMemoryMayHaveChanged);
    }

    public bool IsLibElement(IIECPLObject iecplObject)
    {
      var blocktype = iecplObject.Blocktype;

      // Global and instance data blocks never count as library elements here, even when the core
      // object reports itself as one.
      return iecplObject.CoreObject.IsLibElement()
          && (blocktype != BlockClass.GlobalDataBlock
          && blocktype != BlockClass.InstanceDataBlock);
    }

    public bool IsDeleted(IIECPLObject iecplObject)
    {
      if (iecplObject?.CoreObject == null)
        return true;

      return iecplObject.CoreObject.IsDeleted
        || iecplObject.CoreObject.IsDeleting;
    }
  }
}
