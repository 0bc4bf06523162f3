/*
 * Extends the base request with a list of notification types sent under moreNotifications.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Common;

namespace Siemens.UMC.PSLSSO.Client.JsonObjects.Request
{
#pragma warning disable S3459  // Unused private types or members should be removed - Json Property
    internal class LogonAbortedNotificationServiceRequest : ServiceRequest
    {
        /// <summary>
        /// ItemConverterType applies StringEnumConverter to each list element, so the array holds
        /// enum names rather than numbers; a null list is written as null.
        /// </summary>
        [JsonProperty("moreNotifications", ItemConverterType = typeof(StringEnumConverter))]
        internal IList<NotificationType> Notifications { get; set; }
    }
#pragma warning restore S3459  // Unused private types or members should be removed - Json Property
}
