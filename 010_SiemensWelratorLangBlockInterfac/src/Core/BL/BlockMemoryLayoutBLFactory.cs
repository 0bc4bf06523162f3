/*
 * Business-logic factory that builds one BlockMemoryLayoutBL per core object, passing the core
 * object and service cookie straight through.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Core.BL
{
    class BlockMemoryLayoutBLFactory : BusinessLogicDlc
    {
        protected override IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            return new BlockMemoryLayoutBL(coreObject, serviceCookie);
        }
    }
}
