/*
 * Handles a failsafe software download of undefined data. It ignores download-variant changes and
 * always allows the download through Openness. It replaces the inherited message building with one
 * up-to-date condition for the current safety load type.
 */
using System;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    // These objects support the load of undefined data.
    internal class UndefinedDownload : FailsafeSoftwareDownloadBase
    {
        internal UndefinedDownload(ILoadServiceData loadServiceData, DtoSwDownloadBase dtoSwDownloadBase, IDtoLoadServiceBase dtoLoadServiceBase)
          : base(loadServiceData, dtoSwDownloadBase, dtoLoadServiceBase)
        {
        }

        protected override void LoadMessageChecker_DownloadVariantChangedHandler(object sender, EventArgs e)
        {
            // DownloadVariant-Property is not used in undefined download.
        }

        public override bool IsOpennessDownloadAllowed => true;

        /// <summary>
        /// No load condition callbacks are registered here; only the condition is set.
        /// </summary>
        public override void BuildMessages() => LoadConditionSetter.SetUpToDateConditionForCurrentSafetyLoadType();
    }
}
