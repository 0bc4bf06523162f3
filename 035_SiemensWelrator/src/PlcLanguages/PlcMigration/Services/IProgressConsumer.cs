using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// Enables a simple progress bar with on top display information.
    /// </summary>
    [PublicUse]
    public interface IProgressConsumer : IDisposable
    {
        /// <summary>
        /// Set the progress bar to the next step.
        /// </summary>
        void Increment();

        /// <summary>
        /// Property to query or change the current step.
        /// </summary>
        int Step { get; set; }

        /// <summary>
        /// Is set to true if the cancel button is pressed.
        /// </summary>
        bool ProgressCanceled { get; }

        /// <summary>
        /// Display the provided identifiers in a progress dialog.
        /// </summary>
        /// <param name="coreTextResource">resource identifier of the "core" feedback text.</param>
        /// <param name="progressTextResource">resource identifier of the intermediate progress feedback text.</param>
        void UpdateByResource(string coreTextResource, string progressTextResource);

        /// <summary>
        /// Display the provided identifiers in a progress dialog.
        /// </summary>
        /// <param name="coreText">Core text feedback text.</param>
        /// <param name="progressText">Intermediate progress feedback text.</param>
        void UpdateByText(MultilingualText coreText, MultilingualText progressText);
    }
}
