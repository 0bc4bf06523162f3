/*
 * Builds block names for OPC UA provider cover schemata and provider instance data blocks: a fixed
 * prefix followed by four-byte hex strings from HashCalculator. Schema names hash the safety UDT
 * name and, if present, the non-safety UDT name. Instance names hash a text made from the
 * namespace URI, the node ID type prefix and the node ID value, so the same node always yields the
 * same name.
 */
using System;
using System.Text;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
    internal class ProviderNameGenerator : IProviderNameGenerator
    {
        public string GetProviderCoverSchemaName(ISchemaSelector schemaSelector)
        {
            if (schemaSelector == null)
            {
                throw new ArgumentNullException(nameof(schemaSelector));
            }

            return GetCoverSchemaNameInternal(schemaSelector, "F_OPC_UA_PROVIDER_");
        }

        public string GetDiagnosticProviderCoverSchemaName(ISchemaSelector schemaSelector)
        {
            if (schemaSelector == null)
            {
                throw new ArgumentNullException(nameof(schemaSelector));
            }

            return GetCoverSchemaNameInternal(schemaSelector, "F_OPC_UA_DIAGNOSTIC_PROVIDER_");
        }

        /// <summary>
        /// The result is prefix plus hash(safety UDT name), and "_" plus hash(non-safety UDT name)
        /// is appended only when that UDT exists, giving for example F_OPC_UA_PROVIDER_&lt;h1&gt;
        /// or F_OPC_UA_PROVIDER_&lt;h1&gt;_&lt;h2&gt;.
        /// </summary>
        private string GetCoverSchemaNameInternal(ISchemaSelector schemaSelector, string prefix)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(prefix);
            stringBuilder.Append(HashCalculator.GetFourByteHexString(schemaSelector.SafetyDataUdt.Name));

            if (schemaSelector.HasNonSafetyDataUdt)
            {
                stringBuilder.Append("_");
                stringBuilder.Append(HashCalculator.GetFourByteHexString(schemaSelector.NonSafetyDataUdt.Name));
            }

            return stringBuilder.ToString();
        }

        public string GetProviderInstanceName(IProviderData provider)
        {
            if (provider == null)
            {
                throw new ArgumentNullException(nameof(provider));
            }

            // Throws InvalidCastException when the provider is not an IFOpcUaProvider.
            var opcProvider = (IFOpcUaProvider)provider;
            return GetProviderInstanceNameInternal(opcProvider.NamespaceUri, opcProvider.UaNodeId);
        }

        /// <summary>
        /// Has no null check, so a null uaNodeId throws NullReferenceException when its IdType is
        /// read.
        /// </summary>
        public string GetProviderInstanceName(string namespaceUri, NodeId uaNodeId)
        {
            return GetProviderInstanceNameInternal(namespaceUri, uaNodeId);
        }

        private string GetProviderInstanceNameInternal(string namespaceUri, NodeId uaNodeId)
        {
            // For namespace "A", type prefix <p> and value 5, the hashed text is "ns=A;<p>=5".
            var hash = HashCalculator.GetFourByteHexString(
                string.Format("ns={0};{1}={2}", namespaceUri, HashCalculator.GetNodeTypePrefix(uaNodeId.IdType), uaNodeId.Value));
            var stringBuilder = new StringBuilder();
            stringBuilder.Append("F_OPC_UA_PROVIDER_IDB_");
            stringBuilder.Append(hash);
            return stringBuilder.ToString();
        }
    }
}
