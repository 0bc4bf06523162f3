/*
 * Maps the session details from a pipe response onto a DesktopSsoSessionInfo, copying the user id,
 * full name and domain id and nothing else.
 */
using System;
using Siemens.UMC.PSLSSO.Client.Converters.Interfaces;
using Siemens.UMC.PSLSSO.Client.Interfaces;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Request;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Response;
using Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails;

namespace Siemens.UMC.PSLSSO.Client.Converters
{
    internal class PayloadConverter : IPayloadConverter
    {
        public IDesktopSsoSessionInfo Convert(UserSessionDetails userSessionDetails)
        {
            if (userSessionDetails == null)
            {
                throw new ArgumentNullException("userSessionDetails");
            }
            // Only the outer object is checked for null; UserDetails is read directly, so details
            // without a user object fail here rather than with ArgumentNullException.
            var userDetails = userSessionDetails.UserDetails;
            return new DesktopSsoSessionInfo
            {
                UserId = userDetails.Id,
                FullName = userDetails.FullName,
                DomainId = userSessionDetails.DomainId
            };
        }
    }
}
