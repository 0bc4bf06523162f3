/*
 * Decides whether a library object counts as failsafe. It reads the visible parts of the version
 * core object and passes them to a caller-supplied determiner. An object with no visible parts is
 * never failsafe.
 */
using Siemens.Automation.Multiuser.Workflow.BL.Controllers;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Workflow.Operations;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.SPLParser.Notifications;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
  internal class GeneralFailsafeLibraryObject : FailsafeObjectBase, IFLibraryObject
  {
    public GeneralFailsafeLibraryObject(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory)
      : base(coreObject, failsafeObjectFactory)
    { }

    /// <summary>
    /// Throws ArgumentNullException when the determiner is null. Otherwise it returns false without
    /// consulting the determiner if no visible parts exist.
    /// </summary>
    public bool IsFailsafeLibraryObject(IMasterCopyFailsafeDeterminer masterCopyFailsafeDeterminer)
    {
      if (masterCopyFailsafeDeterminer == null)
      {
        throw new ArgumentNullException(nameof(masterCopyFailsafeDeterminer));
      }

      IEnumerable<ICoreObject> visibleParts;
      // The && short-circuits, so ContainsFailsafeObject only runs on a non-empty array of parts.
      return
        TryGetVisibleParts(out visibleParts)
        && masterCopyFailsafeDeterminer.ContainsFailsafeObject(
          visibleParts.ToArray());
    }

    /// <summary>
    /// Always assigns visibleParts and returns true only when the sequence yields at least one
    /// element.
    /// </summary>
    private bool TryGetVisibleParts(out IEnumerable<ICoreObject> visibleParts)
    {
      visibleParts =
        IecplLibraryTypeHelper
        .GetVisiblePartsOfVersionCoreObject(
          CoreObject);

      return
        visibleParts
        .Any();
    }
  }
}
