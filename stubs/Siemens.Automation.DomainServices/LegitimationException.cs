// Stand-in for the host framework: Siemens.Automation.DomainServices class LegitimationException, an online access
// refused by the target's protection (password, access level): the online service that refused and its error code.
using System;

namespace Siemens.Automation.DomainServices
{
    [Serializable]
    public class LegitimationException : OnlineException
    {
        public LegitimationException(int errorServiceID, int errorCode, string message)
            : base(errorCode, 0, message)
        {
            ErrorServiceID = errorServiceID;
        }

        public int ErrorServiceID { get; }
    }
}
