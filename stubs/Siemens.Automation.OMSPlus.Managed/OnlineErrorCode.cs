// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class OnlineErrorCode, as the PLC languages name
// it: error codes of the controller's object model. No object of the id is -12, as the download transformator and the
// session stand-in give it; a link that is there already is the code the later download transformator tests AddLink for.
namespace Siemens.Automation.OMSPlus.Managed
{
    public static class OnlineErrorCode
    {
        public static readonly ErrorCode Error_ObjectDoesNotExist = new ErrorCode { Number = -12 };

        public static readonly ErrorCode Error_Object_Linked = ErrorCode.LinkAlreadyExists;
    }
}
