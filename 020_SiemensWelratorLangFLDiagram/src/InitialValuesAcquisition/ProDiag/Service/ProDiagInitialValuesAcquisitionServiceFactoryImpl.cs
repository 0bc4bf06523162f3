/*
 * Creates the acquisition service, and each call to CreateService builds a new service around its
 * own new debug info services factory, so no state is shared between services.
 */
namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Service
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
    using Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal class ProDiagInitialValuesAcquisitionServiceFactoryImpl : DlcBase, IProDiagInitialValuesAcquisitionServiceFactory
    {
        public IProDiagInitialValuesAcquisitionService CreateService()
        {
            return new ProDiagInitialValuesAcquisitionServiceImpl(new FldDebugInfoServicesFactory());
        }
    }
}
