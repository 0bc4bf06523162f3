/*
 * Holds the fixed names used for flexible F-link communication members and offers extension
 * methods that map a communication to those names. A pair of static dictionaries maps the host
 * multi-instance name to Input and the device name to Output, and the reverse.
 * TryGetDirectionFromMultiInstanceName reads the forward map and GetCommDriverMultiInstanceName
 * reads the reverse one. The schema name is a direction-dependent prefix plus the UDT name, and
 * the pass-value lookup returns the explicitly set members of the block's PASS_VALUES static. Each
 * extension method throws ArgumentNullException on a null receiver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
    public static class FlexibleFLinkConstants
    {
        public const string CommunicationHost = "F_PS_COMM_HOST";
        public const string CommunicationDevice = "F_PS_COMM_DEVICE";

        /// <summary>
        /// The trailing underscore lets GetCoverSchemaName append the UDT name directly after the
        /// prefix.
        /// </summary>
        public const string F_PS_COM_RCV = "F_PS_COM_RCV_";
        public const string F_PS_COM_SEND = "F_PS_COM_SEND_";
        public const string SendUdtDataName = "SEND_DATA";
        public const string RcvUdtDataName = "RCV_DATA";

        public const string SendArrayName = "SEND_ARRAY[]";
        public const string AckSendArrayName = "ACK_SEND_ARRAY[]";

        public const string ReceiveArrayName = "RCV_ARRAY[]";
        public const string AckReceiveArrayName = "ACK_RCV_ARRAY[]";

        public const string PassValueUdtName = "PASS_VALUES";

        public const string CommunicationGuidMemberName = "abyUUID";
        public const string CommunicationStructureCrcName = "dwSTRUCTURE_CRC";

        public const string TimeoutMemberName = "dnF_WD_TIME";
        public const string RtgNumberName = "wRTG_NO";
        public const string AckReiParameterName = "ACK_REI";

        /// <summary>
        /// The reverse map below is built from this one, so an entry added here also gets its
        /// inverse; values must stay distinct or ToDictionary throws on the duplicate key.
        /// </summary>
        private static readonly IDictionary<string, Direction> s_CommunicationMultiInstanceDirections =
            new Dictionary<string, Direction>
                {
                    { CommunicationHost, Direction.Input },
                    { CommunicationDevice, Direction.Output }
                }
                .AsReadOnly();

        /// <summary>
        /// Must stay declared after the forward map, because static initializers run in textual
        /// order and the forward map would otherwise still be null here.
        /// </summary>
        private static readonly IDictionary<Direction, string> s_CommunicationDirectionsMultiInstance =
            s_CommunicationMultiInstanceDirections.ToDictionary(t => t.Value, t => t.Key).AsReadOnly();

        public static IEnumerable<IFDataMember> GetUserExplicitStartValuesOnPassValue(this IFCommunication fCommunication)
        {
            if (fCommunication == null)
                throw new ArgumentNullException("fCommunication");

            // The null-conditional chain plus ?? gives an empty sequence rather than null when the
            // block has no PASS_VALUES child; only children with an explicit value pass the
            // filter.
            return fCommunication.Instance.FBlock.BlockInterface.Statics.GetChildByNameOrDefault(PassValueUdtName)?
                       .Children.Where(t => t.HasExplicitValue) ??
                   Enumerable.Empty<IFDataMember>();
        }

        public static bool TryGetDirectionFromMultiInstanceName(string multiInstanceName, out Direction direction)
        {
            // Returns false and the default Direction for any name other than the two
            // communication constants.
            return s_CommunicationMultiInstanceDirections.TryGetValue(multiInstanceName, out direction);
        }

        public static string GetCoverInstanceName(this IFCommunication fCommunication)
        {
            if (fCommunication == null)
                throw new ArgumentNullException("fCommunication");

            return fCommunication.CommunicationName;
        }

        public static string GetCommunicationName(this ICommunicationCoverInstance instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");

            return instance.Name;
        }

        public static string GetCommDriverMultiInstanceName(this IFCommunication communication)
        {
            if (communication == null)
                throw new ArgumentNullException("communication");

            // Only Input and Output are mapped, so any other direction has no entry in this
            // lookup.
            return s_CommunicationDirectionsMultiInstance[communication.Direction];
        }

        public static string GetCoverSchemaName(this IFCommunication fCommunication)
        {
            if (fCommunication == null)
                throw new ArgumentNullException("fCommunication");

            // Example: Input with UDT "X" gives "F_PS_COM_RCV_X"; every direction other than
            // Input, not just Output, gets the send prefix.
            return (fCommunication.Direction == Direction.Input
                    ? F_PS_COM_RCV
                    : F_PS_COM_SEND) +
                   fCommunication.Udt.Name;
        }
    }
}
