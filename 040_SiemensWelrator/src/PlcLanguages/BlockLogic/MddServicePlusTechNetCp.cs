/*
 * Adds to the non-classic NetCp service one flag, TO_FtpOMSCommunication, which is refreshed from
 * TfpFtpOMSCommunication when ReadProperties runs.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class MddServicePlusTechNetCp : 
        MddServiceTechNetCp,
        IMDDPlusServiceTechNetCp
    {
        #region Properties

        /// <summary>
        /// The setter is public, so other code can overwrite the value until ReadProperties runs
        /// again.
        /// </summary>
        public bool TO_FtpOMSCommunication { get; set; }

        #endregion

        internal MddServicePlusTechNetCp(IMddProperties mddProperties)
            : base(mddProperties)
        {
        }

        public override void ReadProperties()
        {
            base.ReadProperties();

            TO_FtpOMSCommunication = GetMddPropertyOrDefault("TfpFtpOMSCommunication", false);
        }
    }
}
