/*
 * Property container that holds a SingleUserBlockParameterData under an Int32 identifier. Init
 * supplies both and the RSE instance, and ChangeThePositionWith takes another identifier, with
 * IsPositionChangePossible beside it.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

namespace Siemens.Welrator.Rse.Interfaces.Logic.DataBinding.Containers
{
    public interface IUserBlockInterfaceDataPropertyContainer : IPropertyContainer
    {
        Int32 UserBlockInterfaceDataIdentifier { get; }

        Boolean IsPositionChangePossible { get; }

        SingleUserBlockParameterData SingleParameterData { get; }

        void Init(SingleUserBlockParameterData parameterData, Int32 identifier, IRseInstanceData instanceData);

        void ChangeThePositionWith(Int32 userBlockInterfaceDataIdentifier);


    }
}
