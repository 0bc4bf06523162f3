/*
 * Extends the base response with the notification types the server lists under moreNotifications.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Common;

namespace Siemens.UMC.PSLSSO.Client.JsonObjects.Response
{
#pragma warning disable S3459  // Unused private types or members should be removed - Json Property
    internal class LogonAbortedServiceResponse : ServiceResponse
    {
        /// <summary>
        /// Each element must be a NotificationType member name; the list stays null when the member
        /// is absent.
        /// </summary>
        [JsonProperty("moreNotifications", ItemConverterType = typeof(StringEnumConverter))]
        internal IList<NotificationType> Notifications { get; set; }
    }
#pragma warning restore S3459  // Unused private types or members should be removed - Json Property
}
