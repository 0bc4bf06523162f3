using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
    /// <summary>
    /// The type object creator, as its users call it.
    /// </summary>
    public interface ITypeObjectCreator
    {
        bool TryCreateTypeObjects(IBrowsable targetFolder, out IBrowsable createdType);
    }
}
