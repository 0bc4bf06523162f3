/*
 * DP DNN module for the ET 200eco PB that keeps all base behavior except diagnostics.
 */
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using System;

using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    public class Et200EcoPbDnnModule : DpDnnModule
    {

        #region Constructors and Destructor

        public Et200EcoPbDnnModule(AdapterType adapterType, Siemens.Welrator.Rse.Interfaces.Adapter.IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider) : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
        }
        #endregion
        #region Overrides for DnnModule

        public override bool SupportsDiagnostic()
        {
            // Always false, whatever the base class or configuration would report.
            return false;
        }
        #endregion
    }
}
