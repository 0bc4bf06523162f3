/*
 * Base for change consumers: once attached, it registers the core context under Dlcs.CoreContext.
 * It finds the notification service by asking that context, used as an IServiceProvider, and it
 * subscribes only when the context is not read-only.
 */
namespace Siemens.Welrator.Safety.Tia.ChangeConsumer
{
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Notification;
  using Siemens.Welrator.Safety.Interface;
  using System;

  internal abstract class ChangeConsumerBase : AbstractDlc
  {
    protected ICoreContext CoreContext => this.Resolve<ICoreContext>();

    protected bool IsNotificationServiceAvailable => this.GetNotificationService() != null;

    protected bool NeedToSubscribe => !this.CoreContext.IsReadOnly;

    /// <summary>
    /// Returns null when the context has no INotificationService, which
    /// IsNotificationServiceAvailable checks before any subscription.
    /// </summary>
    protected INotificationService GetNotificationService() => ((IServiceProvider) this.CoreContext).GetService(typeof (INotificationService)) as INotificationService;

    protected override void OnPostAttach() => this.Register<ICoreContext>(Dlcs.CoreContext);
  }
}
