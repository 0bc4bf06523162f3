using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Planning;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities
{
    /// <summary>A type a component relation names: how many objects of it the relation allows, and the values they must have.</summary>
    public interface IRelatedConfigObjectTypeInfo
    {
        IConfigObjectTypeInfo RelatedConfigObjectType { get; }

        int MaximumNumber { get; }

        IEnumerable<IRequiredValueInfo> RequiredValues { get; }
    }
}
