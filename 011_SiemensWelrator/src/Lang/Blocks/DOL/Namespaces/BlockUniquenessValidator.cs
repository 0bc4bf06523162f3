/*
 * Checks whether a fully qualified name would be unique for an existing block object. It reads the
 * block's own core object type, finds the "Name" attribute in its ICoreAttributes attribute set,
 * and asks the name service through the overload that takes the object itself. Textual references
 * are ignored, and any result other than Invalid counts as unique.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Blocks.DOLInternal;
using Siemens.Automation.ObjectFrame.NameService;
using INameService = Siemens.Automation.ObjectFrame.NameService.INameService;
using Siemens.Welrator.Lang.Blocks.DOLInternal;

namespace Siemens.Welrator.Lang.Blocks.DOL.Namespaces
{
    internal class BlockUniquenessValidator : IUniquenessValidator
    {
        private IIECPLObject IecplObject { get; }
        private INameService NameService { get; }

        internal BlockUniquenessValidator(IIECPLObject iecplObject, INameService nameService)
        {
            IecplObject = iecplObject ?? throw new ArgumentNullException(nameof(iecplObject));
            NameService = nameService ?? throw new ArgumentNullException(nameof(nameService));
        }

        public bool IsUniqueFullyQualifiedName(string fullyQualifiedName)
        {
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
            // If the object's type, its core attribute set or its Name attribute cannot be found,
            // the name is reported as not unique rather than raising an error.
            if (nameAttributeInfo == null)
            {
                return false;
            }

            // The object itself is passed as the context, so the check runs relative to this block
            // and not to a separate scope object.
            NameServiceResult serviceResult = NameService.IsUniqueValue(context, nameAttributeInfo, fullyQualifiedName, true, TRefBehaviour.IgnoringTextualReferences);

            return serviceResult.Return != ReturnCode.Invalid;
        }
    }
}
