// Stands in for the host framework's Siemens.Automation.CommonServices.Library.BusinessLogic class ByCopyTypeLogicObject, as the PLC languages name it:
// the logic of a by-copy library type on its core object; whether its versions are accessed symbolically is the derived logic's.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.Library.BusinessLogic
{
    public abstract class ByCopyTypeLogicObject
    {
        protected ByCopyTypeLogicObject(ICoreObject coreObject)
        {
            CoreObject = coreObject;
        }

        /// <summary>The core object of the type.</summary>
        public ICoreObject CoreObject { get; }

        protected abstract bool IsSymbolicAccess();
    }
}
