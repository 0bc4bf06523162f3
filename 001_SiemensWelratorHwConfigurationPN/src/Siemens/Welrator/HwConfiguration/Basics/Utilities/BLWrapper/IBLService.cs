using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>
    /// The business logic of one object of the model as named properties (BL properties) and linked
    /// services of the objects it relates to.
    /// </summary>
    public interface IBLService : IDisposable
    {
        ICoreObject CoreObject { get; }

        /// <summary>The BL property of the name, registered on first use.</summary>
        IBLProperty<T> GetBLProperty<T>(string name);

        /// <summary>The BL property with its check; null where the property has no check of that result type.</summary>
        IBLProperty<T, V> GetBLProperty<T, V>(string name);

        /// <summary>The service as <typeparamref name="T"/>, or the behavior of the service that is one; null if none is.</summary>
        T GetService<T>() where T : class;

        /// <summary>The BL service of the linked object kept under the key; with <paramref name="create"/> one is made for it where none is kept.</summary>
        IBLService GetLinkedBLService(ICoreObject linkedObject, string linkedBLServiceKey, string linkedBLServiceName, bool create = true);

        /// <summary>The services of the linked objects registered under the key.</summary>
        IList<T> GetLinkedBLServiceList<T>(string linkedBLServiceKey, string linkedBLServiceName = null, bool create = true) where T : class;

        void AddAttributeChangedEventListener(string attributeName, ConfigObjectEventHandler callback);

        void RemoveAttributeChangedEventListener(string attributeName, ConfigObjectEventHandler callback);
    }
}
