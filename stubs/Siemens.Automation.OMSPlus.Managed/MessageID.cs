// Stand-in for the host framework: the codes of the messages an OMS+ device answers with.
namespace Siemens.Automation.OMSPlus.Managed
{
    public static class MessageID
    {
        /// <summary>No object with the name or id asked for.</summary>
        public static readonly ErrorCode S_OBJECT_NAME_NOT_FOUND = new ErrorCode { Number = -12 };
    }
}
