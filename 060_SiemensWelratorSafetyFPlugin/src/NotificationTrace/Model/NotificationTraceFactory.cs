/*
 * Picks the transformer for a failsafe change event by the event's runtime type. It keeps one
 * shared transformer instance per registered type for as long as the factory lives.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Model
{
    internal class NotificationTraceFactory : AbstractFactory, INotificationTraceFactory
    {
        /// <summary>
        /// Keys are exact runtime types, so a subclass of a registered args type is not matched and
        /// gets the base transformer.
        /// </summary>
        private IDictionary<Type, IFailsafeObjectChangedEventArgsTransformer> m_EventArgsTransformers = new Dictionary<Type, IFailsafeObjectChangedEventArgsTransformer>
            {
                {typeof(FailsafeObjectChangedEventArgs), new FailsafeObjectChangedEventArgsTransformer()},
                {typeof(FailsafeCoreObjectChangedEventArgs), new FailsafeCoreObjectChangedEventArgsTransformer()},
                {typeof(FailsafeBlockInterfaceChangedEventArgs), new FailsafeBlockInterfaceChangedEventArgsTransformer()},
                {typeof(FailsafeNvtChangedEventArgs), new NvtChangedEventArgsTransformer()}
            };

        public NotificationTraceFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
        }

        public IFailsafeObjectChangedEventArgsTransformer GetEventArgsTransformer(IFailsafeObjectChangedEventArgs args)
        {
            // args must not be null, since GetType is called on it. Any unregistered type falls
            // back to the FailsafeObjectChangedEventArgs entry, so that key has to stay in the
            // dictionary.
            if (m_EventArgsTransformers.ContainsKey(args.GetType()))
            {
                return m_EventArgsTransformers[args.GetType()];
            }

            return m_EventArgsTransformers[typeof(FailsafeObjectChangedEventArgs)];
        }
    }
}
