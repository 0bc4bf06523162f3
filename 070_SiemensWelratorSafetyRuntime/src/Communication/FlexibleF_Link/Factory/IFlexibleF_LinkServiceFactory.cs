/*
 * Factory for the adder, updater, remover and synchronizer actions; the adder and synchronizer are
 * built for a given CPU, while the updater and remover take no CPU.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.Actions;

namespace Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.Factory
{
    internal interface IFlexibleF_LinkServiceFactory
    {      
        IAdder CreateCommunicationAdder(IFCpu fCpu);
        IUpdater CreateCommunicationUpdater();
        IRemover CreateCommunicationRemover();
        ISynchronizer CreateCommunicationSynchronizer(IFCpu fCpu);
    }
}
