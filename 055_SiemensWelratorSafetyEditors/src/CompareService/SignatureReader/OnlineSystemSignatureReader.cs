/*
 * Reads the FCC configuration value through the online service and returns it as a decimal string.
 * An FOnlineOmsAccessException turns into an empty string, and every other exception propagates.
 * The temporary connections are then closed whenever a service is present.
 */
using Siemens.Welrator.Safety.Interface;
using System.Globalization;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Editors.CompareService.SignatureReader
{
    /// <summary>
    /// Represents the SignatureReader for online Classic/Plus program blocks
    /// </summary>
    class OnlineSystemSignatureReader : OnlineSignatureReaderBase
    {
        public override string Signature
        {
            get
            {
                try
                {
                    uint fccConfig = FailsafeOnlineService.GetFccConfig(true);
                    // Invariant culture keeps the output free of culture-specific formatting, so
                    // 305419896 becomes "305419896".
                    return fccConfig.ToString(CultureInfo.InvariantCulture);
                }
                catch(Interface.Exceptions.OMS.FOnlineOmsAccessException)
                {
                    return string.Empty;
                }
                finally
                {
                    // The finally also runs after the catch returns; the null-conditional call
                    // skips cleanup when no service was supplied.
                    FailsafeOnlineService?.CloseTemporaryConnections();
                }
            }
        }

        public OnlineSystemSignatureReader(IOfflineBlockBase block, IFailsafeOnlineService failsafeOnlineService)
            :base(block, failsafeOnlineService)
        {
        }
    }
}
