using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.Utilities;

namespace Siemens.Welrator.Lang.Online.QuickCompare.DACPrivate
{
    /// <summary>
    /// Handles OMS Atributes
    /// </summary>
    internal interface IOmsHandler
    {
        /// <summary>
        /// The value is returned through the out parameter; the returned Error states whether
        /// reading it succeeded.
        /// </summary>
        Error GetValue(OmsAttributes omsAttribute, out object value);
    }

    /// <summary>
    /// Different oms attributes
    /// </summary>
    enum OmsAttributes : int
    {
        /// <summary>
        /// Fingerprint items in QuickCompareStrings correspond by name to these values.
        /// </summary>
        DownloadGuid,
        ChangeCounterPersistent,
        ChangeCounterRetain
    };
}
