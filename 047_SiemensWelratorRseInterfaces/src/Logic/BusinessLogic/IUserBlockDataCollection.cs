/*
 * A list of property containers that also handles core-object collection events. Init binds it to
 * an RSE instance and services, GetPossibleMappingsDescriptions returns mapping keys for one
 * user-block interface entry, and ChangePosition takes a source and a destination identifier.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Rse.Interfaces.Logic.DataBinding.Containers;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    /// <summary>
    /// As an IDisposable, it is meant to be disposed by whoever holds it once it is no longer
    /// needed.
    /// </summary>
    public interface IUserBlockDataCollection : IList<IPropertyContainer>, ICoreObjectCollectionEvents, IDisposable
    {
        void Init(IRseInstanceData instanceData, IServiceProvider serviceProvider);
        bool ConfigurationForNotExistingBlock { get; }
        IList<VariableLogicalKey> GetPossibleMappingsDescriptions(IUserBlockInterfaceDataPropertyContainer userBlockInterfaceData);

        void ChangePosition(int sourceUserBlockinterfaceIdentifier, int destinationUserBlockinterfaceIdentifier);

        List<SingleUserBlockParameterData> ExistingSingleUserBlockParameterDatas { get; }
        
    }
}
