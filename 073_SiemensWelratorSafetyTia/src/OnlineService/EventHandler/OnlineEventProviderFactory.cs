/*
 * Creates the online event provider objects, resolving their dependencies from the service
 * container. RegisterServices supplies the failsafe info online object factory and the feedback
 * service, online DLC, thread synchronizer and classifier entries taken from Dlcs. Each business
 * logic instance gets its own new operation mode event provider, and the multi-ES variant wraps
 * the resolved feedback service in a new feedback provider on every call.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
  internal class OnlineEventProviderFactory : AbstractFactory, IOnlineEventProviderFactory
  {
    public OnlineEventProviderFactory(IServiceContainer serviceContainer)
      : base(serviceContainer)
    {
    }

    public IOperationModeEventProvider CreateOperatioModeEventProvider()
    {
      return (IOperationModeEventProvider) new OperationModeEventProvider();
    }

    public IOnlineEventProviderBL CreateOnlineEventProviderBL()
    {
      // A new OperationModeEventProvider is created for each business logic instance and is shared
      // by all of that instance's targets.
      return (IOnlineEventProviderBL) new OnlineEventProviderBl(this.Resolve<IFailsafeObjectFactory>(), this.CreateOperatioModeEventProvider(), this.Resolve<IFailsafeInfoOnlineObjectFactory>());
    }

    public IMultiEsChangedEventBl CreateMultiEsOnlineEventProviderBl()
    {
      IFeedbackService feedbackService = this.Resolve<IFeedbackService>();
      IMultiEsChangeFeedbackProvider feedbackProvider = (IMultiEsChangeFeedbackProvider) new MultiEsChangeFeedbackProvider(feedbackService);
      // The synchronizer and classifier resolved here are the Dlcs entries registered in
      // RegisterServices.
      return (IMultiEsChangedEventBl) new MultiEsChangedEventBl(this.Resolve<IFailsafeObjectFactory>(), this.Resolve<IFOnlineDlc>(), feedbackProvider, this.Resolve<System.ComponentModel.ISynchronizeInvoke>(), this.Resolve<IClassifier>());
    }

    protected override void RegisterServices()
    {
      this.Register<IFailsafeInfoOnlineObjectFactory, FailsafeInfoOnlineObjectFactory>();
      this.Register<IFeedbackService>(Dlcs.FeedbackService);
      this.Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
      this.Register<System.ComponentModel.ISynchronizeInvoke>(Dlcs.ThreadSynchronizer);
      this.Register<IClassifier>(Dlcs.FailsafeClassifierService);
    }
  }
}
