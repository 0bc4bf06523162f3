namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic
{
    internal enum OmsCommunicationMode
    {

    }
}
