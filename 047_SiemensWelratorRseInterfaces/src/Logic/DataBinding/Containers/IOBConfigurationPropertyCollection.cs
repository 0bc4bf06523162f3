/*
 * A list of property containers set up through Init, which takes an OBConfigurationType, the RSE
 * instance, the OB numbers the PLC supports and services.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;

namespace Siemens.Welrator.Rse.Interfaces.Logic.DataBinding.Containers
{
    public interface IOBConfigurationPropertyCollection : IList<IPropertyContainer>
    {
        void Init(
            OBConfigurationType obConfigurationType,
            IRseInstanceData instanceData, 
            IList<Int32> plcSupportedObs,
            IServiceProvider serviceProvider
            );
    }
}
