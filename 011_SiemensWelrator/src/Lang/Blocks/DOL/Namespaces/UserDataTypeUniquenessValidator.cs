/*
 * Checks whether a fully qualified name would be unique for an existing user data type object,
 * with the same steps as BlockUniquenessValidator. It finds the "Name" attribute through the
 * object's own core type and its ICoreAttributes attribute set. The name service is then asked
 * with the object itself as the context, ignoring textual references. Any result other than
 * Invalid counts as unique.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using INameService = Siemens.Automation.ObjectFrame.NameService.INameService;

namespace Siemens.Welrator.Lang.Blocks.DOL.Namespaces
{
    internal class UserDataTypeUniquenessValidator : IUniquenessValidator
    {
        private IIECPLObject IecplObject { get; }
        private INameService NameService { get; }

        internal UserDataTypeUniquenessValidator(IIECPLObject iecplObject, INameService nameService)
        {
            IecplObject = iecplObject ?? throw new ArgumentNullException(nameof(iecplObject));
            NameService = nameService ?? throw new ArgumentNullException(nameof(nameService));
        }

        public bool IsUniqueFullyQualifiedName(string fullyQualifiedName)
        {
            // Parameter checks
            if (fullyQualifiedName == null)
            {
                throw new ArgumentNullException(nameof(fullyQualifiedName));
            }
            // A null name was already rejected above, so this branch only catches the empty
            // string.
            if (string.IsNullOrEmpty(fullyQualifiedName))
            {
                throw new ArgumentException("FullyQualifiedName must not be empty", nameof(fullyQualifiedName));
            }

            ICoreObject context = IecplObject.CoreObject;
            IObjectTypeInfo objectTypeInfo = context.GetObjectType();
            IAttributeSetInfo coreAttributeSetInfo = objectTypeInfo?.AttributeSets[typeof(ICoreAttributes).FullName];
            IAttributeInfo nameAttributeInfo = coreAttributeSetInfo?.Attributes["Name"];
            // If the Name attribute cannot be resolved from the object's metadata, the result is
            // false, meaning not unique, and no exception is raised.
            if (nameAttributeInfo == null)
            {
                return false;
            }

            var result = NameService.IsUniqueValue(context, nameAttributeInfo, fullyQualifiedName, true, Automation.ObjectFrame.NameService.TRefBehaviour.IgnoringTextualReferences);

            return result.Return != Automation.ObjectFrame.NameService.ReturnCode.Invalid;
        }
    }
}
