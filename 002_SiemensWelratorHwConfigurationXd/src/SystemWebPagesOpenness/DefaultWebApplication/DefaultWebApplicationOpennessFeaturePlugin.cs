/*
 * Exposes a device's web applications through Openness as a navigator of many items. Initialize on
 * the feature plugin registers a WebApplicationConfigurationNavigator with the feature. For a
 * given core object, the navigator builds a web application command, queues a get-all item,
 * executes the command, and then yields one browsable for each returned web application, tagged
 * with its position. The feature is offered only where the shared system web pages check predicate
 * returns true.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages.CommandItems;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemWebPagesOpenness.DefaultWebApplication
{
    /// <summary>
    /// The Openness plugin allowing to access and interact browsables for configuring web applications.
    /// </summary>
    internal class WebApplicationConfigurationNavigator : IHwcnOpennessPluginNavigatorExtension
    {
        /// <inheritdoc/>
        public string Name => "WebApplicationConfigurations";

        /// <inheritdoc/>
        public string TargetType => "Siemens.Engineering.HW.WebApplicationConfiguration";

        /// <inheritdoc/>
        public OpnsNavigatorType NavigatorType => OpnsNavigatorType.Multiple;

        /// <inheritdoc/>
        public IEnumerable<IHwcnOpennessBrowsablePlugin> GetChildBrowsable(ICoreObject coreObject)
        {
            // GetChildBrowsable is an iterator, so any exception from PrepareCommand (for example,
            // a core object or context that is null) is raised on first enumeration, not when the
            // method is called.
            var command = SystemWebPagesOpennessProviderHelper.PrepareCommand<IWebApplicationCommand>(coreObject);

            // The item only queues the request; its WebApplications list is filled when Execute
            // runs below.
            var cmdItem = command.GetAll(coreObject);
            // Any result other than EmbeddingSucceeded ends the sequence empty instead of
            // throwing.
            if (command.Execute() != CommonCommandResult.EmbeddingSucceeded)
            {
                // Assume the feature is disabled
                yield break;
            }

            // Gives each browsable its zero-based position in the returned order; for example,
            // three applications get 0, 1 and 2.
            var count = 0;
            foreach (IWebApplicationData webApplication in cmdItem.WebApplications)
            {
                yield return new WebApplicationDataBrowsable(webApplication, count++);
            }
        }
    }

    /// <summary>
    /// The default web application Openness feature one can then use to declare
    /// navigator which aggregates the web applications under it.
    /// </summary>
    [DlcServiceId("Siemens.Simatic.HwConfiguration.XddBusinessLogic.SystemWebPagesOpenness.DefaultWebApplication.DefaultWebApplicationOpennessFeaturePlugin")]
    internal class DefaultWebApplicationOpennessFeaturePlugin : IHwcnOpennessFeaturePlugin
    {
        /// <inheritdoc/>
        public string FeatureName => "Siemens.Engineering.HW.Features.DefaultWebPagesFeature";

        /// <inheritdoc/>
        public string BrowsableTypeName => this.GetType().FullName;

        /// <inheritdoc/>
        Predicate<ICoreObject> IHwcnOpennessFeaturePlugin.CheckMethod => SystemWebPagesOpennessProviderHelper.CheckPredicateMethod;

        /// <inheritdoc/>
        public void Initialize(IHwcnOpennessConfigurableFeature feature)
        {
            // A new navigator is registered each time Initialize runs.
            feature.ProvideNavigator(new WebApplicationConfigurationNavigator());
        }
    }
}
