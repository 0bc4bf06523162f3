/*
 * Checks whether a fully qualified name would be unique within a scope object, for an object type
 * fixed at construction. The "Name" attribute is taken from that type's ICoreAttributes attribute
 * set. The name service is asked with the scope's context, ignoring textual references, and any
 * result other than Invalid counts as unique.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using INameService = Siemens.Automation.ObjectFrame.NameService.INameService;

namespace Siemens.Welrator.Lang.Blocks.DOL.Namespaces
{
    internal class UniquenessValidator : IUniquenessValidator
    {
        private ICoreObject ScopeObject { get; }
        private IObjectTypeInfo Type { get; }
        private INameService NameService { get; }

        internal UniquenessValidator(ICoreObject scopeObject, IObjectTypeInfo objectTypeInfo, INameService nameService)
        {
            ScopeObject = scopeObject ?? throw new ArgumentNullException(nameof(scopeObject));
            Type = objectTypeInfo ?? throw new ArgumentNullException(nameof(objectTypeInfo));
            NameService = nameService ?? throw new ArgumentNullException(nameof(nameService));
        }

        public bool IsUniqueFullyQualifiedName(string fullyQualifiedName)
        {
            // Parameter checks
            if (fullyQualifiedName == null)
            {
                throw new ArgumentNullException(nameof(fullyQualifiedName));
            }
            // A null name was already rejected above, so only the empty string reaches this
            // branch.
            if (string.IsNullOrEmpty(fullyQualifiedName))
            {
                throw new ArgumentException("FullyQualifiedName must not be empty", nameof(fullyQualifiedName));
            }

            ICoreContext context = ScopeObject.Context;
            IAttributeSetInfo coreAttributeSetInfo = Type?.AttributeSets[typeof(ICoreAttributes).FullName];
            IAttributeInfo nameAttributeInfo = coreAttributeSetInfo?.Attributes["Name"];
            // If the given type has no core attribute set or no Name attribute, the name is
            // reported as not unique instead of throwing.
            if (nameAttributeInfo == null)
            {
                return false;
            }

            // Uses the overload that takes the scope and the type explicitly, unlike the
            // object-based validators. The call passes false and null where the object-based
            // overload passes true.
            NameServiceResult serviceResult = NameService.IsUniqueValue(context, ScopeObject, Type, nameAttributeInfo, fullyQualifiedName, false, null, null, TRefBehaviour.IgnoringTextualReferences);

            return serviceResult.Return != ReturnCode.Invalid;
        }
    }
}
