/*
 * Compares two trace configurations by loading each into a fresh device configuration container
 * and comparing the loaded state. The subclass supplies the container type through
 * CreateConfigurationContainer and the field-by-field checks through OnEquals and OnGetHashCode.
 * This base only creates, reads and disposes the containers, and it requires equal
 * ReadConfiguration results before the hook is asked.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Compare
{
    using Siemens.Automation.Basics;
    using Siemens.TechTrace.Device.Plc.S71500.Configuration;
    using Siemens.TechTrace.Editor.Common;
    using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Base configuration container comparer implementation
    /// </summary>
    /// <typeparam name="TConfigurationContainer">Type of configuration container</typeparam>
    internal abstract class BaseConfigurationContainerComparer<TConfigurationContainer> : IEqualityComparer<ITraceConfigurationReadOnly>, IServiceProvider
        where TConfigurationContainer : BaseConfigurationContainer
    {
        protected BaseConfigurationContainerComparer(IWorkingContext workingContext, ITraceDeviceInformation deviceInformation)
        {
            this.WorkingContext = workingContext;
            this.DeviceInformation = deviceInformation;
        }

        /// <summary>
        /// Create a configuration container.
        /// </summary>
        /// <param name="configuration">Configuration to create a configuration container for.</param>
        /// <returns>The created configuration container.</returns>
        protected abstract TConfigurationContainer CreateConfigurationContainer(ITraceConfigurationReadOnly configuration);

        protected IWorkingContext WorkingContext { get; }

        protected ITraceDeviceInformation DeviceInformation { get; }

        /// <summary>
        /// Lets the comparer serve as an IServiceProvider; derived comparers pass themselves to the
        /// containers they create. Only IWorkingContext is answered, and any other type yields
        /// null.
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
            // The same reference, including two nulls, short-circuits before any container is
            // built.
            if (ReferenceEquals(configuration1, configuration2))
            {
                return true;
            }

            using TConfigurationContainer container1 = this.CreateConfigurationContainer(configuration1!);
            using TConfigurationContainer container2 = this.CreateConfigurationContainer(configuration2!);

            // Both containers are read before the comparison, so OnEquals sees the loaded state.
            // The values returned by ReadConfiguration must match first, and the using
            // declarations dispose both containers when the method returns.
            var configurationVersion = container1.ReadConfiguration(configuration1!, false);
            var configuration2Version = container2.ReadConfiguration(configuration2!, false);
            return configurationVersion == configuration2Version && this.OnEquals(container1, container2);
        }

        public int GetHashCode(ITraceConfigurationReadOnly configuration)
        {
            ExceptionHelper.ThrowIfNull(configuration, nameof(configuration));
            ExceptionHelper.ThrowIfNull(configuration.Signals, nameof(configuration.Signals));

            int hashCodeTarget = 0;

            using TConfigurationContainer container = this.CreateConfigurationContainer(configuration);
            // The value returned by ReadConfiguration is not hashed; only the hook's hash is used,
            // which still gives equal configurations the same hash.
            container.ReadConfiguration(configuration, false);

            hashCodeTarget ^= this.OnGetHashCode(container);

            return hashCodeTarget;
        }

        /// <summary>
        /// The default hooks accept every pair and hash to zero, so a subclass that overrides
        /// neither of them compares only the ReadConfiguration results.
        /// </summary>
        protected virtual bool OnEquals(TConfigurationContainer container1, TConfigurationContainer container2)
        {
            return true;
        }

        protected virtual int OnGetHashCode(TConfigurationContainer configuration)
        {
            return 0;
        }
    }
}
