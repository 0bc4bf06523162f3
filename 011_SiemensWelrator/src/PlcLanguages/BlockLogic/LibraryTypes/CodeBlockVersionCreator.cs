/*
 * Creates code block library versions by copy. The framework's creation path receives a code block
 * version core object, while the explicit interface method checks its inputs before reusing the
 * base version creation.
 */
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.Library;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    public class CodeBlockVersionCreator : ByCopyVersionCreator, ILibraryTypeVersionCreator
    {
        protected override ICoreObject CreateVersionCoreObject(ICoreObject parent, ICoreContext context, ICreateParams createParams)
        {
            return CodeBlockDataByCopyVersionObject.CreateInstance(context, parent, createParams);
        }

        IVersionObject ILibraryTypeVersionCreator.CreateVersionCoreObject(ITypeObject typeObject, LibraryVersion versionNumber)
        {
            // If either the type object or the version number is null, no version is created and
            // null is returned instead of an exception.
            if (!(typeObject is null) && !(versionNumber is null))
            {
                return base.CreateVersionObject(typeObject, versionNumber);
            }
            return null;
        }
    }
}
