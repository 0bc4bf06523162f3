/*
 * Supplies the filters an access control client needs. Core object change events get pre, main and
 * post sequences, and block interface change events get a separate sequence. GetEventFilterContext
 * builds the IEventFilterContext those filters receive from a core context, a failsafe object
 * factory and a classifier. The filters shown read the factory and the evaluator from that
 * context.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
    internal interface IFailsafeAccessControlEventFilterFactory
    {
        IEnumerable<IEventFilter<IFailsafeCoreObjectChangedEventArgs>> GetEventPreFilter();
        IEnumerable<IEventFilter<IFailsafeCoreObjectChangedEventArgs>> GetEventMainFilter();
        IEnumerable<IEventFilter<IFailsafeCoreObjectChangedEventArgs>> GetEventPostFilter();
        IEnumerable<IEventFilter<IFailsafeBlockInterfaceChangedEventArgs>> GetEventBlockInterfaceFilter();

        IEventFilterContext GetEventFilterContext(ICoreContext coreContext,
                                                  IFailsafeObjectFactory failsafeObjectFactory,
                                                  IClassifier classifier);
    }
}
