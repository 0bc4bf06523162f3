/*
 * Maps fixed numeric identifiers to readable names for debug information, using one static lookup
 * table that is only read. For example, GetIdentifierNameFor(11) returns "MainSafety", and an id
 * missing from the table, such as 4, returns Unknown.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal static class DebugInfoForPlainCodedConstants
    {
        /// <summary>
        /// The fallback name for every id without an entry.
        /// </summary>
        public const string Unknown = "!!UNKNOWN!!";

        private static readonly IDictionary<uint, string> s_ConstantNames = new Dictionary<uint, string>
        {
            { 3u , "M_REC" },
            { 5u , "F_CTRL_1" },
            { 7u , "M_SEND" },
            { 11u, "MainSafety" },
            { 13u, "MainSafety_C" },
            { 17u, "F_CTRL_2" },
            { 19u, "F_CTRL_D" },
            { 23u, "F_ET_LI" },
            { 29u, "F_ACK_OP_Plain" },
            { 31u, "F_ACK_OP_Coded" },
            { 37u, "F_CPU_Communication_RCV" },
            { 41u, "F_CPU_Communication_Send" },
            { 43u, "F_RTG_Communication" },
            { 59u, "F_PS_COMM_HOST" },
            { 61u, "F_PS_COMM_DEVICE" },
            { 67u, "F_PS_COM_SEND_*" },
            { 71u, "F_PS_COM_RCV_*" },
            { 73u, "F_CTRL_SM" },
            { 80u, "Opc_UA_Provider" },
            { 81u, "OPC_UA_Consumer_Request" },
            { 82u, "OPC_UA_Consumer_Response" },
            { 83u, "OPC_UA_ServerMethodPre" },
            { 84u, "OPC_UA_ServerMethodPost" },
            { 85u, "OPC_UA_Consumer_Request_*" },
            { 86u, "OPC_UA_Consumer_Response_*" },
            { 87u, "Opc_UA_Provider_*" },
            { 88u, "F_CTRL_BASEID" },
        };

        /// <summary>
        /// Uses TryGetValue so a missing id gives Unknown instead of an exception; since every
        /// stored name is non-null, the result is never null.
        /// </summary>
        public static string GetIdentifierNameFor(uint id)
        {
            if (!s_ConstantNames.TryGetValue(id, out var result))
            {
                result = Unknown;
            }
            return result;
        }
    }
}
