using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities
{
    /// <summary>A relation of a configuration object type to other types (what it may contain, be part of, be exchanged with).</summary>
    public interface IComponentRelationInfo
    {
        string Name { get; }

        ComponentRelationType RelationType { get; }

        /// <summary>Whether the relation is only used where it is named (not when plugging freely).</summary>
        bool IsExplicit { get; }

        IEnumerable<IRelatedConfigObjectTypeInfo> RelatedConfigObjectTypes { get; }
    }
}
