using System;

using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Infrastructure.Util;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// defines common services interface (used by name services).
    /// </summary>
    [PublicUse]
    public interface ICommonServices
    {
        /// <summary>
        /// Gets the feedback.
        /// </summary>
        /// <value>The feedback service.</value>
        IFeedbackService Feedback { get; }

        /// <summary>
        /// Gets the settings.
        /// </summary>
        /// <value>The settings service.</value>
        ISettingsService Settings { get; }

        /// <summary>
        /// Gets the block service
        /// </summary>
        [Obsolete("Please use the new API instead where possible!")]
        IBlockService BlockService { get; }

        /// <summary>
        /// Gets the service of the specified type.
        /// </summary>
        /// <typeparam name="T">The Type of the service to return.</typeparam>
        /// <returns>The requested common service; null, if the common service is not available.</returns>
        T Get<T>() where T : class;

        /// <summary>
        /// Gets the common service.
        /// </summary>
        [Obsolete("Please use Get<> instead!")]
        T GetCommonService<T>() where T : class;
    }
}
