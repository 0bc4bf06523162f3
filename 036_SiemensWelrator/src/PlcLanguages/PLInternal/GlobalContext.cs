using System;

using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.PLInternal
{
  /// <summary>
  /// Process-wide static state with no locking. Nested scopes must be disposed in reverse order, or
  /// an earlier context is restored too soon.
  /// </summary>
  public static class GlobalContext
  {
    public static int DefaultExtensionMemorySize { get; set; }

    private static OperationContext s_CurrentContext;
    public static OperationContext CurrentContext
    {
      get { return s_CurrentContext; }
    }

    public static IDisposable SwitchContext(OperationContext newContext)
    {
      // Switching to the context that is already current gives a no-op disposable, so inner scopes
      // do not restore anything early.
      if (GlobalContext.s_CurrentContext == newContext)
        return OnDispose.DoNothing();

      var prev = GlobalContext.s_CurrentContext;
      GlobalContext.s_CurrentContext = newContext;
      // Disposing restores the context that was current before this switch, not a fixed default.
      return OnDispose.Invoke(() => GlobalContext.s_CurrentContext = prev);
    }

    /// <summary>
    /// HACK: Force the copy of the block from lib even if the version guid of the block is already of the correct version.
    /// The block must not change so it is enough to only mod the version
    /// </summary>
    public static Boolean ForceLibVersion { get; private set; }

    /// <summary>
    /// Only the outermost caller resets the flag on dispose; nested calls get a no-op so the flag
    /// stays set until the outer scope ends.
    /// </summary>
    public static IDisposable EnableLibVersionChange()
    {
      if (GlobalContext.ForceLibVersion)
        return OnDispose.DoNothing();

      GlobalContext.ForceLibVersion = true;
      return OnDispose.Invoke(() => { GlobalContext.ForceLibVersion = false; });
    }

    /// <summary>
    /// HACK: Used to disable block interface context validation
    /// </summary>
    public static Boolean DisableBlockInterfaceContextValidation { get; set; }

    /// <summary>
    /// Flag determine to write migration xml file in temp folder for debug purpose
    /// </summary>
    public static Boolean WriteMigrationXmlToTempFile { get; set; }
  }
}
