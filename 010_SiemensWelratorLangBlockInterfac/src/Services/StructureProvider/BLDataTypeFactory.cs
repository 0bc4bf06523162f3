/*
 * Business logic factory that attaches a new BLDataTypeImplementation to each core object it
 * serves, without using the service cookie.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Services.StructureProvider
{
    internal sealed class BLDataTypeFactory : BusinessLogicDlc
    {
        protected override Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            return new BLDataTypeImplementation(coreObject);
        }
    }
}
