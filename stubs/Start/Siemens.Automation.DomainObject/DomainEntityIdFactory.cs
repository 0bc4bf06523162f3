// Stands in for the host framework's domain entity id factory (IDomainEntityIdFactory), a service the project's context holds
// from its start: the id of an entity is the data its provider knows it by (the object id bytes its callers hand in), which
// the provider reads back with GetData.
using System;
using Siemens.Automation.Basics;

namespace Siemens.Automation.DomainObject
{
    public sealed class DomainEntityIdFactory : IDomainEntityIdFactory
    {
        public DomainEntityId Create<T>(IWorkingContext workingContext, string providerServiceId, T data)
        {
            return new DomainEntityId(data as byte[] ?? throw new ArgumentException($"an entity id is made of bytes, not {typeof(T).Name}", nameof(data)));
        }
    }
}
