/*
 * Watches one named property of an F-object through a property adapter. Update events go to
 * handlers that are added with Observe and removed with EndObserve. Dispose is declared directly
 * on the interface.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter
{
    public interface IPropertyObserver
    {
        string PropertyName { get; }

        IPropertyAdapter Adapter { get; }

        /// <summary>
        /// Observe takes both the F-object and the handler. EndObserve takes only the handler.
        /// </summary>
        void Observe(IFObject fObject, EventHandler<PropertyAdapterUpdateEventArgs> handler);
        void EndObserve(EventHandler<PropertyAdapterUpdateEventArgs> handler);

        void Dispose();
    }
}
