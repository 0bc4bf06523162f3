using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.TechTrace.Editor.Common.ObjectFrame
{
  /// <summary>
  /// A proxy for IBusinessLogicFlush with advanced capability to detect unwanted topology updates.
  /// </summary>
  public class BusinessLogicFlushProxy : IBusinessLogicFlush, IServiceProvider
  {
    /// <summary>
    /// True if SetFlushFlag() was called, false otherwise.
    /// </summary>
    public bool FlushFlag { get; private set; }

    /// <summary>
    /// If true the normal flush flag value will by overriden by a temporary true value.
    /// If false (default value) the normal behaviour is kept.
    /// Do not forget to set this value back to false as soon as possible.
    /// </summary>
    public bool FlushFlagOverride { get; set; }

    /// <summary>
    /// The underlying object that flushed flags are forwarded to.
    /// </summary>
    public IBusinessLogicFlush Target { get; private set; }

    /// <summary>
    /// Create a proxy object wrapping a target topology implementation.
    /// </summary>
    /// <param name="target">The target object, must not be null, to call flush flag methods on.</param>
    public BusinessLogicFlushProxy(IBusinessLogicFlush target)
    {
      ExceptionHelper.ThrowIfNull(target, nameof(target));

      Target = target;
      FlushFlag = false;
    }

    /// <inheritdoc/>
    public bool IsFlushFlagSet(int serviceCookie)
    {
      // The override reports the flag as set without changing FlushFlag. The cookie is ignored, so
      // one flag covers every service.
      return FlushFlagOverride || FlushFlag;
    }

    /// <inheritdoc/>
    public void SetFlushFlag(int serviceCookie)
    {
      // Recorded locally before forwarding, so the proxy can tell a flush request happened.
      FlushFlag = true;
      Target.SetFlushFlag(serviceCookie);
    }

    /// <inheritdoc/>
    public void Flush()
    {
      // Flushing through the proxy is not offered.
      throw new NotSupportedException();
    }

    /// <inheritdoc/>
    public void ResetFlushFlag(int serviceCookie)
    {
      // Only the local flag is cleared; the target's flag is left as it is.
      FlushFlag = false;
    }

    /// <inheritdoc/>
    object IServiceProvider.GetService(Type serviceType)
    {
      // ICoreObject requests return the target itself. Other requests go to the target when it
      // provides services, and otherwise get null.
      if (serviceType == typeof(ICoreObject) && Target is ICoreObject)
      {
        return Target;
      }
      return (Target as IServiceProvider)?.GetService(serviceType);
    }
  }
}
