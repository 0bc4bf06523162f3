// Stand-in for the host framework: Siemens.Automation.DomainObject.ObjectFrameLegacy class CoreToDomainObjectDescription, as the PLC languages name it:
// tells which core object type a core-to-domain-object support converts, and into which roles.
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.DomainObject.ObjectFrameLegacy
{
    public class CoreToDomainObjectDescription : ICoreToDomainObjectDescription
    {
        public CoreToDomainObjectDescription(TypeId coreTypeId, IEnumerable<Type> roles)
        {
            CoreTypeId = coreTypeId;
            Roles = roles ?? new Type[0];
        }

        public TypeId CoreTypeId { get; }

        public IEnumerable<Type> Roles { get; }
    }
}
