// Stands in for the host framework's object frame: an object of the model. Its attributes are reached
// through the attribute sets its type offers.
using System;

namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreObject
    {
        /// <summary>Gives the attribute set of the given interface type over this object.</summary>
        IAttributeSet GetAttributeSet(Type attributeSetType);
    }
}
