/*
 * Declares a single read-write communication mode: secure and legacy, or secure only.
 */
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic
{
    internal interface IOmsCommunicationInfo
    {
        OmsCommunicationMode Mode { get; set; }
    }
}
