/*
 * Builds the UI property adapters for a fail-safe communication and wraps user data types as
 * IExistingUdt objects. Two lookup tables, each built on first use, map a Direction or an adapter
 * type to a constructor delegate. Each public Create method looks up its key, throws
 * InvalidOperationException when the key is absent and invokes the delegate. The command
 * processor, feedback service and common factory the delegates need are registered in
 * RegisterServices and fetched with Resolve when an adapter is created. The UDT methods use
 * NonExistingUdt wherever no matching type exists, so they never return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Notification;
using Dlcs = Siemens.Welrator.Safety.Interface.Dlcs;

namespace Siemens.Welrator.Safety.UI.PropertyAdapter.Factory
{
    internal class CommunicationPropertyAdapterFactory : AbstractFactory, ICommunicationPropertyAdapterFactory
    {
        /// <summary>
        /// Backing field for KnownDirectionalAdapters; it stays null until the property is first
        /// read.
        /// </summary>
        private IDictionary<Direction, Func<IFCpu, Automation.Basics.DataBinding.IPropertyAdapter, Automation.Basics.DataBinding.IPropertyAdapter, CommunicationAdapterBase>> m_KnownDirectionalAdapters;

        public CommunicationPropertyAdapterFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        /// <summary>
        /// Built once on first access and then reused. Only Send and Receive have entries. Both
        /// build a PropertyWithDirectionalDependencyAdapter and differ only in the string key and
        /// the Direction passed on, so any other direction has no entry.
        /// </summary>
        private IDictionary<Direction, Func<IFCpu, Automation.Basics.DataBinding.IPropertyAdapter, Automation.Basics.DataBinding.IPropertyAdapter, CommunicationAdapterBase>> KnownDirectionalAdapters =>
            m_KnownDirectionalAdapters ?? (m_KnownDirectionalAdapters = new Dictionary<Direction, Func<IFCpu, Automation.Basics.DataBinding.IPropertyAdapter, Automation.Basics.DataBinding.IPropertyAdapter, CommunicationAdapterBase>>
                {
                    { Direction.Send, (fCpu, nameAdapter, directionAdapter) =>
                        {
                            return new PropertyWithDirectionalDependencyAdapter(fCpu, nameAdapter, directionAdapter,
                                "CommunicationSendStringPropertyAdapter", Direction.Send);
                        }
                    },
                    { Direction.Receive, (fCpu, nameAdapter, directionAdapter) =>
                        {
                            return new PropertyWithDirectionalDependencyAdapter(fCpu, nameAdapter, directionAdapter,
                                "CommunicationRcvStringPropertyAdapter", Direction.Receive);
                        }
                    }
                });

        /// <summary>
        /// Backing field for KnownPersistenceAdapters; it stays null until the property is first
        /// read.
        /// </summary>
        private IDictionary<Type, Func<INotificationService, ICommandProcessor, IFCommunication, IFeedbackService, CommunicationAdapterBase>>
            m_KnownPersistenceAdapters;

        /// <summary>
        /// Keyed by the exact adapter type, so a subclass of a listed adapter finds no entry. Only
        /// the direction and CommunicationFUdtAdapter delegates use the feedback argument. The name
        /// adapter also gets a new communication model from IInterfaceCommonFactory each time it is
        /// created, and CommunicationFUdtAdapter gets this factory itself.
        /// </summary>
        private IDictionary<Type, Func<INotificationService, ICommandProcessor, IFCommunication, IFeedbackService, CommunicationAdapterBase>>
            KnownPersistenceAdapters =>
            m_KnownPersistenceAdapters ?? (m_KnownPersistenceAdapters = new Dictionary<Type, Func<INotificationService, ICommandProcessor, IFCommunication, IFeedbackService, CommunicationAdapterBase>>
                {
                    { typeof(CommunicationNameAdapter), (notificationServ, cmdProc, fComm, feedback) => new CommunicationNameAdapter(Resolve<IInterfaceCommonFactory>().CreateCommunicationModel(), notificationServ, cmdProc, fComm)
                    }, { typeof(CommunicationGuidAdapter), (notificationServ, cmdProc, fComm, feedback) => new CommunicationGuidAdapter(notificationServ, cmdProc, fComm)
                    }, { typeof(CommunicationTimeoutAdapter), (notificationServ, cmdProc, fComm, feedback) => new CommunicationTimeoutAdapter(notificationServ, cmdProc, fComm)
                    }, { typeof(CommunicationDirectionAdapter), (notificationServ, cmdProc, fComm, feedback) => new CommunicationDirectionAdapter(notificationServ, cmdProc, fComm, feedback)
                    }, { typeof(CommunicationFUdtAdapter), (notificationServ, cmdProc, fComm, feedback) => new CommunicationFUdtAdapter(notificationServ, cmdProc, fComm, feedback, this)
                    }
                });

        /// <summary>
        /// Registers what Resolve later supplies. The command processor and feedback service come
        /// from the Dlcs instances, and IInterfaceCommonFactory maps to its concrete implementation
        /// type.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<ICommandProcessor>(Dlcs.CommandProcessor);
            Register<IFeedbackService>(Dlcs.FeedbackService);
            Register<IInterfaceCommonFactory, Siemens.Welrator.Safety.Interface.Common.Implementation.InterfaceCommonFactory>();
        }

        public CommunicationAdapterBase CreateDependencyAdapter(IFCpu fCpu, Automation.Basics.DataBinding.IPropertyAdapter communicationName, Automation.Basics.DataBinding.IPropertyAdapter communicationDirection, Direction direction)
        {
            // The key is checked first so that an unsupported direction fails with a message
            // naming it, rather than with the dictionary's KeyNotFoundException.
            if (!KnownDirectionalAdapters.ContainsKey(direction))
            {
                throw new InvalidOperationException($"The adapter {direction} is invalid for this operation");
            }

            return KnownDirectionalAdapters[direction](fCpu, communicationName, communicationDirection);
        }

        public CommunicationAdapterBase CreateFailsafePlcCommmunicationPersistenceAdapter<T>(INotificationService notificationService, IFCommunication fCommunication)
            where T : class, Automation.Basics.DataBinding.IPropertyAdapter
        {
            // T selects the adapter. For example, T = CommunicationGuidAdapter yields a new
            // CommunicationGuidAdapter, while any type outside the five keys throws an
            // InvalidOperationException with no message.
            if (!KnownPersistenceAdapters.ContainsKey(typeof(T)))
            {
                throw new InvalidOperationException();
            }

            // The command processor and feedback service are resolved again on every call, then
            // passed on with the caller's notification service and communication.
            return KnownPersistenceAdapters[typeof(T)](notificationService, Resolve<ICommandProcessor>(), fCommunication, Resolve<IFeedbackService>());
        }

        public IExistingUdt CreateExistingUdt(IFCpu fCpu, string udtName)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            if (udtName == null)
            {
                throw new ArgumentNullException(nameof(udtName));
            }

            // Only fail-safe compliant types are searched, and string.Equals matches the name
            // case-sensitively. SingleOrDefault throws InvalidOperationException if two compliant
            // types share the name.
            var udt = fCpu.UserDataTypeFolder.UdtsDeep
                .Where(t => t.IsFailsafeCompliant)
                .SingleOrDefault(t => t.UdtName.Equals(udtName));
            // When nothing matches, the requested name is wrapped in NonExistingUdt. The same
            // happens when a type of that name exists but is not fail-safe compliant.
            return (udt != null) ? (IExistingUdt)new ExistingUdt(udt) : new NonExistingUdt(udtName);
        }

        public IExistingUdt CreateExistingUdt(IFCommunication fCommunication)
        {
            if (fCommunication == null)
            {
                throw new ArgumentNullException(nameof(fCommunication));
            }

            // Uses the communication's stored Udt when HasUdt is set; otherwise only its UdtName
            // is kept, in a NonExistingUdt.
            return (fCommunication.HasUdt) ? (IExistingUdt)new ExistingUdt(fCommunication.Udt) : new NonExistingUdt(fCommunication.UdtName);
        }

        public IEnumerable<IExistingUdt> GetExistingUdts(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

          // The filter and projection are deferred until the result is enumerated, and each
          // enumeration creates new ExistingUdt wrappers.
          return fCpu.UserDataTypeFolder.UdtsDeep
                .Where(t => t.IsFailsafeCompliant)
                .Select(t => new ExistingUdt(t));
        }
    }
}
