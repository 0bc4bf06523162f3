using Siemens.Welrator.Safety.Tia.Common;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    ///   Represents an F-Plus specific variant of an LS processor which downloads hardware configuration data.
    /// </summary>
    internal class FailsafePlusHwcnDownload : FailsafeHwcnDownloadBase
    {
        /// <summary>
        /// Passes both arguments unchanged to the base; adds no state.
        /// </summary>
        public FailsafePlusHwcnDownload(ILoadServiceData loadServiceData, IDtoLoadServiceBase dtoLoadServiceBase)
            : base(loadServiceData, dtoLoadServiceBase)
        {
        }
        /// <summary>
        /// Unconditionally returns true, so Openness scripting may always start this download.
        /// </summary>
        public override bool IsOpennessDownloadAllowed
        {
            get
            {
                return true;
            }
        }
    }
}
