/*
 * Decides whether two trace configurations are equal for a device comparison, and hashes them to
 * match. Equals runs four checks in order and stops at the first failure. First come the name,
 * author and comment, then the non-calculated signals position by position through a shared signal
 * comparer. Next the device-specific containers are compared through a container comparer that the
 * subclass creates on each call, and last comes the subclass hook OnEquals. GetHashCode combines
 * only the signal hashes and the hook's value, so configurations that Equals accepts hash alike as
 * long as OnEquals and OnGetHashCode agree.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Compare
{
    using Siemens.Automation.Basics;
    using Siemens.TechTrace.Device.Plc.S71500.Configuration;
    using Siemens.TechTrace.Editor.Common;
    using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Base configuration comparer implementation
    /// </summary>
    /// <typeparam name="TConfigurationContainer">Type of configuration container</typeparam>
    internal abstract class BaseConfigurationComparer<TConfigurationContainer, TConfigurationContainerComparer> : IEqualityComparer<ITraceConfigurationReadOnly>, IServiceProvider
        where TConfigurationContainer : BaseConfigurationContainer
        where TConfigurationContainerComparer : BaseConfigurationContainerComparer<TConfigurationContainer>
    {
        /// <summary>
        /// One signal comparer is built per instance and reused by both Equals and GetHashCode, so
        /// both apply the same signal rules.
        /// </summary>
        private readonly TraceConfigurationSignalComparer m_SignalComparer;

        protected BaseConfigurationComparer(IWorkingContext workingContext, ITraceDeviceInformation deviceInformation)
        {
            this.WorkingContext = workingContext;
            this.DeviceInformation = deviceInformation;

            this.m_SignalComparer = new TraceConfigurationSignalComparer();
        }

        /// <summary>
        /// Gets the configuration container comparer.
        /// </summary>
        /// <returns>A configuration container comparer.</returns>
        protected abstract TConfigurationContainerComparer CreateConfigurationContainerComparer();

        protected IWorkingContext WorkingContext { get; }
        protected ITraceDeviceInformation DeviceInformation { get; }

        /// <summary>
        /// Answers only requests for IWorkingContext, returning the context given to the
        /// constructor; any other type yields null.
        /// </summary>
        public object? GetService(Type serviceType)
        {
            if (serviceType == typeof(IWorkingContext))
            {
                return this.WorkingContext;
            }

            return null;
        }

        public bool Equals(ITraceConfigurationReadOnly? configuration1, ITraceConfigurationReadOnly? configuration2)
        {
            // Two references to the same object, including two nulls, are equal without further
            // checks. A single null fails in CompareGeneralProperties, before the later steps
            // dereference the configurations through the null-forgiving operator.
            if (ReferenceEquals(configuration1, configuration2))
            {
                return true;
            }

            // The && chain sets the order: the property and signal checks run first, and the
            // container comparison, which builds and reads two containers, runs only when both
            // pass.
            return this.CompareGeneralProperties(configuration1, configuration2) && this.CompareSignals(configuration1, configuration2) && this.CompareContainers(configuration1!, configuration2!) && this.OnEquals(configuration1!, configuration2!);
        }

        public int GetHashCode(ITraceConfigurationReadOnly configuration)
        {
            ExceptionHelper.ThrowIfNull(configuration, nameof(configuration));
            ExceptionHelper.ThrowIfNull(configuration.Signals, nameof(configuration.Signals));

            int hashCodeTarget = 0;

            foreach (ITraceConfigurationSignal signal in configuration.Signals.Where(s => s is not ICalculatedRecordSignal))
            {
                // Calculated signals are skipped here, as in Equals, so two equal configurations
                // get the same hash code.
                hashCodeTarget ^= this.m_SignalComparer.GetHashCode(signal);
            }

            // Container contents are left out of the hash; configurations equal under Equals still
            // produce the same value.
            hashCodeTarget ^= this.OnGetHashCode(configuration);

            return hashCodeTarget;
        }

        protected virtual bool OnEquals(ITraceConfigurationReadOnly configuration1, ITraceConfigurationReadOnly configuration2)
        {
            return true;
        }

        protected virtual int OnGetHashCode(ITraceConfigurationReadOnly configuration)
        {
            return 0;
        }

        /// <summary>
        /// Both configurations must be non-null. The three texts go through the static
        /// object.Equals, so two null authors count as equal, while one null and one set comment do
        /// not.
        /// </summary>
        private bool CompareGeneralProperties(ITraceConfigurationReadOnly? configuration1, ITraceConfigurationReadOnly? configuration2)
        {
            return configuration1 is not null && configuration2 is not null && Equals(configuration1.ConfigurationName, configuration2.ConfigurationName) && Equals(configuration1.ConfigurationAuthor, configuration2.ConfigurationAuthor) && Equals(configuration1.ConfigurationComment, configuration2.ConfigurationComment);
        }

        private bool CompareSignals(ITraceConfigurationReadOnly configuration1, ITraceConfigurationReadOnly configuration2)
        {
            if (configuration1.Signals == null && configuration2.Signals == null)
            {
                return false;
            }

            // ignore calculator signals 
            IList<ITraceConfigurationSignal> srcSignals = configuration1.Signals.Where(s => s is not ICalculatedRecordSignal).ToList();
            IList<ITraceConfigurationSignal> dstSignals = configuration2.Signals.Where(s => s is not ICalculatedRecordSignal).ToList();

            // After calculated signals are dropped, the lists must have the same length and match
            // index by index, so the same signals in a different order compare unequal. Example:
            // [A, calc, B] against [A, B] passes, since both filter to [A, B].
            if (srcSignals.Count != dstSignals.Count)
            {
                return false;
            }

            for (int index = 0; index < srcSignals.Count; index++)
            {
                if (!this.m_SignalComparer.Equals(srcSignals[index], dstSignals[index]))
                {
                    return false;
                }
            }

            return true;
        }

        private bool CompareContainers(ITraceConfigurationReadOnly configuration1, ITraceConfigurationReadOnly configuration2)
        {
            // A new container comparer is created for each comparison through the subclass
            // factory.
            return this.CreateConfigurationContainerComparer().Equals(configuration1, configuration2);
        }
    }
}
