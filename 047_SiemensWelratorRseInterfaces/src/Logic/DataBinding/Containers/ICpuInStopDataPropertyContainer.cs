/*
 * Equatable property container whose only own member, Init, binds it to an RSE instance and a
 * resource ID for the error class property name.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.ObjectModel;
using Siemens.Automation.Configuration;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

namespace Siemens.Welrator.Rse.Interfaces.Logic.DataBinding.Containers
{
    public interface ICpuInStopDataPropertyContainer : IPropertyContainer, IEquatable<ICpuInStopDataPropertyContainer>
    {
        void Init(IRseInstanceData instanceData, string errorClassPropertyNameResourceId);
    }
}
