/*
 * Safety extension marked with a DlcServiceId attribute. Its one method receives the load service
 * data and the failsafe object factory ahead of a download.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    [DlcServiceId("Siemens.Simatic.Safety.PreDownloadCheckExtension")]
    internal interface IPreDownloadCheckExtension:ISafetyExtension
    {
        void PreDownloadCheck(ILoadServiceData loadServiceData, IFailsafeObjectFactory failsafeFactoryObject);
    }
}
