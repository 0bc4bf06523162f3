using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Common.Toolbox
{
  /// <summary/>
  public static class WorkingContextExtension
  {
    /// <summary>
    /// Helper method for accessing CorePersistence dlc,
    /// because every service/dlc should get the CorePersistence dlc directly, when it needs it
    /// seems bad to me.
    /// </summary>
    public static ICorePersistence GetCorePersistence(this IWorkingContext workingContext)
    {
      if (workingContext == null)
      {
        throw new ArgumentNullException(nameof(workingContext));
      }

      // The DLC is loaded by a fixed name; the cast throws if that DLC does not implement
      // ICorePersistence.
      return (ICorePersistence)workingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence");
    }
  }
}
