using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.Telemetry;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Telemetry;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages.CommandItems;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemWebPagesOpenness
{
    /// <summary>
    /// Provides the Openness attribute for enabling or disabling the system web pages.
    /// </summary>
    internal class SystemWebPagesExtensionProvider : IHwcnOpennessAttributeExtension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemWebPagesExtensionProvider"/> class.
        /// </summary>
        /// <param name="name">The Openness extension's name.</param>
        /// <param name="type">The underlying data type for the extension.</param>
        public SystemWebPagesExtensionProvider(string name, Type type)
        {
            this.Name = name;
            this.Type = type;
        }

        /// <inheritdoc/>
        public string Name { get; }

        /// <inheritdoc/>
        public Type Type { get; }

        /// <inheritdoc/>
        public object GetAttribute(ICoreObject coreObject)
        {
            // Any result other than EmbeddingSucceeded is reported as false rather than thrown, so
            // a failed read looks the same as disabled pages.
            var command = this.PrepareCommand<ISystemWebPagesCommand>(coreObject);
            var cmdItem = command.AddGetEnableSystemWebPagesItem(coreObject);

            var result = command.Execute();
            if (result != CommonCommandResult.EmbeddingSucceeded)
            {
                // Assume the feature is disabled.
                return false;
            }

            return cmdItem.EnableSystemWebPages;
        }

        /// <inheritdoc/>
        public void SetAttribute(ICoreObject coreObject, object value)
        {
            // Only a boxed bool is accepted. Null or any other type throws before a command is
            // created.
            if (!(value is bool boolValue))
            {
                throw new ArgumentException("Invalid value type", nameof(value));
            }

            var command = this.PrepareCommand<ISystemWebPagesCommand>(coreObject);
            command.AddSetEnableSystemWebPagesItem(coreObject, boolValue);
            var result = command.Execute();
            if (!result.Equals(CommonCommandResult.EmbeddingSucceeded))
            {
                // The reason comes back through the command's Arguments. A "WebserverDisabled" key
                // selects the specific message, and any other failure gets the generic one.
                var message = command.Arguments.AllKeys.Contains("WebserverDisabled")
                    ? "OPN_WebServerDisabled"
                    : "OPN_UnableToSetEnableSystemWebPages";

                throw new ConfigOpennessUserException("SystemWebPagesFeedback", message);
            }

            // Telemetry is written only after a successful set, because every failure throws
            // before this point.
            TelemetryLogging(coreObject, boolValue);
        }

        private static void TelemetryLogging(ICoreObject coreObject, bool boolValue)
        {
            var projectDataAccess = new ProjectDataAccess(coreObject);
            string systemPageStatus = boolValue ? "Enabled" : "Disabled";
            // Fixed caller name, because this method is reached only from SetAttribute.
            string callerName = "Openness API";

            WebserverSettingsEventSource.Logger.SystemWebPageEnabledStatus(
                systemPageStatus,
                projectDataAccess.OrderNumber,
                projectDataAccess.CpuId,
                projectDataAccess.ProjectId,
                callerName);
        }

        private TCommand PrepareCommand<TCommand>(ICoreObject coreObject)
            where TCommand : class, IBaseCommand
        {
            return this.GetCommonCommandFactory(coreObject).CreateCommand<TCommand>();
        }

        private IHwcnCommonCommandFactory GetCommonCommandFactory(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return null;
            }

            return coreObject.GetWorkingContext().DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory", true) as IHwcnCommonCommandFactory;
        }
    }

    /// <summary>
    /// The Openness feature for the system web pages.
    /// </summary>
    internal class SystemWebPagesOpennessFeaturePlugin : DlcBase, IHwcnOpennessFeaturePlugin
    {
        /// <inheritdoc/>
        public string FeatureName => "Siemens.Engineering.HW.Features.SystemWebPagesFeature";

        /// <inheritdoc/>
        public string BrowsableTypeName => this.GetType().FullName;

        /// <inheritdoc/>
        Predicate<ICoreObject> IHwcnOpennessFeaturePlugin.CheckMethod => SystemWebPagesOpennessProviderHelper.CheckPredicateMethod;

        /// <inheritdoc/>
        public void Initialize(IHwcnOpennessConfigurableFeature feature)
        {
            // "EnableSystemWebPages" is the attribute name Openness clients use. It is typed bool
            // to match the check in SetAttribute.
            feature.ProvideAttribute(new SystemWebPagesExtensionProvider("EnableSystemWebPages", typeof(bool)));
        }

        /// <inheritdoc/>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            // Returns null when Attach fails, so callers must check the result.
            IDlc dlc = new SystemWebPagesOpennessFeaturePlugin();
            return dlc.Attach(workingContext)
                ? dlc
                : null;
        }

        /// <inheritdoc/>
        public override bool Attach(IWorkingContext workingContext)
        {
            return base.Attach(workingContext);
        }
    }

    /// <summary>
    /// Contains helper methods for the Openness integration for system web pages.
    /// </summary>
    internal static class SystemWebPagesOpennessProviderHelper
    {
        /// <summary>
        /// Prepares a command of the given type for use.
        /// </summary>
        /// <typeparam name="TCommand">The command's type.</typeparam>
        /// <param name="coreObject">The core object for working context.</param>
        /// <returns>A command of the given type instantiated for use.</returns>
        public static TCommand PrepareCommand<TCommand>(ICoreObject coreObject)
         where TCommand : class, IBaseCommand
        {
            return GetCommonCommandFactory(coreObject).CreateCommand<TCommand>();
        }

        private static IHwcnCommonCommandFactory GetCommonCommandFactory(ICoreObject coreObject)
        {
            // A missing core object or a context that is not an IDlc throws ArgumentNullException
            // here.
            if (!(coreObject?.Context is IDlc context))
            {
                throw new ArgumentNullException(nameof(coreObject), "Core object or its context is null.");
            }

            return context.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory", true) as IHwcnCommonCommandFactory;
        }

        /// <summary>
        /// Ensures that the webserver is enabled for the <see cref="IHwTarget"/> of the given core object.
        /// </summary>
        /// <param name="coreObject">The core object that needs to be enabled.</param>
        /// <exception cref="InvalidOperationException">
        /// <see cref="INewSystemWebPageManagerFactory"/> cannot be loaded.
        /// </exception>
        /// <exception cref="ConfigOpennessUserException">Webserver is disabled.</exception>
        public static void EnsureWebServerIsEnabled(ICoreObject coreObject)
        {
            if (!(coreObject?.Context is IDlc context))
            {
                throw new ArgumentNullException(nameof(coreObject), "Core object or its context is null.");
            }

            // Failing to load the manager factory throws instead of being skipped.
            if (!(context.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic.NewSystemPagesManagerFactory", true) is INewSystemWebPageManagerFactory managerFactory))
            {
                throw new InvalidOperationException($"Failed to load {nameof(INewSystemWebPageManagerFactory)}.");
            }

            // The factory and the manager are disposed only if they implement IDisposable. Using a
            // null reference is a no-op.
            using (managerFactory as IDisposable)
            {
                var systemPageManager = managerFactory.Create((IConfigObject)coreObject.GetConfigObject());
                using (systemPageManager as IDisposable)
                {
                    var properties = systemPageManager.GetPropertyContainer();
                    // A null property container counts as enabled. Only an explicit Enable of
                    // false on "EnableSystemWebPages" throws, and the check reads Enable, not the
                    // property's value.
                    if (properties != null && !properties["EnableSystemWebPages"].Enable)
                    {
                        throw new ConfigOpennessUserException("SystemWebPagesFeedback", "OPN_WebServerDisabled");
                    }
                }
            }
        }

        /// <summary>
        /// Checks if capability of system web pages for user-defined web pages is available as per the CPU core object.
        /// </summary>
        /// <param name="cpuCoreObject">A CPU core object.</param>
        /// <returns><c>true</c> if capability is supported; otherwise, <c>false</c>.</returns>
        public static bool CheckPredicateMethod(ICoreObject cpuCoreObject)
        {
            // This predicate gates both Openness features. It returns false when there is no
            // webserver API provider or no hardware target.
            IWorkingContext workingContext = cpuCoreObject.GetWorkingContext();
            IWebserverApiProvider provider = workingContext.DlcResolver.Get<IWebserverApiProvider>();
            if (provider == null)
            {
                return false;
            }

            IDomainObject hwTarget = GetHwTarget(cpuCoreObject.GetConfigObject(), workingContext);
            if (hwTarget == null)
            {
                return false;
            }

            // The provider is initialised with the target before its capability is read.
            provider.Init(hwTarget);
            return provider.IsSystemWebPagesSupported && CheckForRHPrimary(cpuCoreObject);
        }

        private static IDomainObject GetHwTarget(IConfigBase module, IWorkingContext workingContext)
        {
            return workingContext.DlcResolver.Get<ICoreToDomainObjectSupport>("Siemens.Simatic.HwConfiguration.Basics.Services.DomainObject.HwTargetProvider").TryGetDomainObject(typeof(IHwTarget), module.CoreObject);
        }

        /// <summary>
        /// Checks whether the given core object is a redundant primary RH-system CPU or not.
        /// </summary>
        /// <param name="cpuCoreObject">The core object.</param>
        /// <returns>true if the core object is not redundancy capable or is a redundant primary RH-system CPU; otherwise false.</returns>
        private static bool CheckForRHPrimary(ICoreObject cpuCoreObject)
        {
            // CPUs that are not redundancy capable always pass. Redundancy-capable CPUs pass only
            // as the redundant primary.
            return !DeviceItemFeature.IsHardwareRedundantCapable(cpuCoreObject) || HSystemBasics.IsRedundantPrimary(cpuCoreObject);
        }
    }
}
