using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// Enables a nested cascaded progress bar. It supports configuration within a percentage range and specific text provider.
    /// </summary>
    [PublicUse]
    public interface ICascadedProgressConsumer : IDisposable
    {
        /// <summary>
        /// Starts a new phase, which consists of display levels and configuration with 0..100 percent range.
        /// </summary>
        /// <param name="percent">The percentage range of the cascaded progress consumer (factor 100).</param>
        /// <param name="coreTextId">The core text displayed for this phase.</param>
        /// <param name="progressTextId">The progress text displayed for this phase.</param>
        /// <returns></returns>
        IDisposable StartNewPhase(int percent, string coreTextId = null, string progressTextId = null);
    }
}
