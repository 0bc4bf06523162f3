/*
 * Business logic factory that attaches a new InterfaceCommentBLObject to each core object it is
 * asked to serve, without using the service cookie.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Services.MemberBasedService
{
    /// <summary>
    /// Class 'CommentsBrowsableFactory' to hold a InterfaceComment with CoreObject BlockInterface.
    /// </summary>
    internal sealed class CommentsBrowsableFactory : BusinessLogicDlc
    {
        protected override Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            return new InterfaceCommentBLObject(coreObject);
        }
    }
}
