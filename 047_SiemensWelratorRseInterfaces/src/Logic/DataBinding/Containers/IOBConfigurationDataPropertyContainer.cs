using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;

namespace Siemens.Welrator.Rse.Interfaces.Logic.DataBinding.Containers
{
    /// <summary>
    /// Container that represents OB-Number and information about existence in this Plc.
    /// </summary>
    public interface IOBConfigurationDataPropertyContainer : IPropertyContainer
    {
        /// <summary>
        /// Records whether the OB exists in the PLC and whether a call may be inserted into it.
        /// </summary>
        void Init(IRseInstanceData instanceData, Int32 obNumber, bool obExists, bool insertRSECallIsAllowed);
    }
}
