/*
 * Returns the units of a software target, given its domain entity id.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainObject;

namespace Siemens.Welrator.Lang.Load.DACPrivate.GroupStructure
{
    internal interface IGroupStructureFactory
    {
        IEnumerable<IUnit> GetUnits(DomainEntityId splSwTargetEntityId);
    }
}
