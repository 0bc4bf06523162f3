/*
 * A named group tree node with an entity id, child groups and elements; a child group is fetched
 * or created by name.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainObject;

namespace Siemens.Welrator.Lang.Load.DACPrivate.GroupStructure
{
    internal interface IGroup
    {
        string Name { get; }
        DomainEntityId EntityId { get; }
        IEnumerable<IGroup> Groups { get; }
        IEnumerable<IElement> Elements { get; }
        IGroup GetOrCreateChildGroup(string name);
    }
}
