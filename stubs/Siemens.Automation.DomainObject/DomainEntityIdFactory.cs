// Stands in for the host framework's domain entity id factory (the service its resolver gives for IDomainEntityIdFactory,
// by type; the start hands it in): the id of an entity that a provider DLC knows by the given data is made of that data,
// the bytes of the core object's id (the provider the caller names is the one it asks with the id). Called members only.
using System;
using Siemens.Automation.Basics;

namespace Siemens.Automation.DomainObject
{
    public sealed class DomainEntityIdFactory : IDomainEntityIdFactory
    {
        public DomainEntityId Create<T>(IWorkingContext workingContext, string providerServiceId, T data)
        {
            return new DomainEntityId(data as byte[] ?? throw new NotSupportedException($"an entity id of {typeof(T).Name} data"));
        }
    }
}
