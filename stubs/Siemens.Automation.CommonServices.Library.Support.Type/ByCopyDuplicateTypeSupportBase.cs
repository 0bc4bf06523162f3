// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Type class ByCopyDuplicateTypeSupportBase, as the PLC languages name it:
// duplicates a by-copy library type; the parts of the duplicate's versions get the proposed improbable names, so they collide with
// no name of the project.
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.Library.Support.Type
{
    public class ByCopyDuplicateTypeSupportBase : IDuplicateTypeSupport
    {
        protected virtual void ResetVersionContentNameOnDuplicate(ICoreObject part, string proposedImprobableName)
        {
            if (part == null)
                throw new ArgumentNullException(nameof(part));
            (part.GetAttributeSet(typeof(ICoreExpandoAttributes)) as IGenericAttributeSet)?.SetAttribute("Name", proposedImprobableName);
        }
    }
}
