/*
 * Supplies the OPC UA provider values for the functional signature straight from the provider
 * object's own properties, with no data block or coded tree lookup. The configured ids and the
 * structure signature pass through as the provider reports them. Each of the four mappings returns
 * "none" when it is absent, and otherwise the mapping text with double quotes removed.
 * BuildDebugInfo joins all seven values into one line in the same order as the coded accessor.
 */
using System;
using System.Text;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Calculation
{
    internal class OpcUaProviderPlainDataAccessor : IOpcUaProviderDataAccessor, IDebugInfoData
    {
        private readonly IFOpcUaProvider m_FOpcUaProvider;

        /// <summary>
        /// Only the provider is needed, so unlike the coded accessor, construction does not fail
        /// for a provider without an instance.
        /// </summary>
        public OpcUaProviderPlainDataAccessor(IFOpcUaProvider fOpcUaProvider)
        {
            if (fOpcUaProvider == null)
            {
                throw new ArgumentNullException("fOpcUaProvider");
            }

            m_FOpcUaProvider = fOpcUaProvider;
        }

        #region ProviderProperties

        /// <summary>
        /// Gets the configured base id
        /// </summary>
        public string BaseIdConfigured
        {
            // The base id is rendered through its own ToString, so the text format depends on the
            // BaseId type, whereas the coded accessor builds it from four data block longs.
            get { return m_FOpcUaProvider.BaseId.ToString(); }
        }

        /// <summary>
        /// Gets the configured provider id
        /// </summary>
        public uint ProviderIdConfigured
        {
            get { return m_FOpcUaProvider.ProviderId; }
        }

        /// <summary>
        /// Gets the safety structure signature
        /// </summary>
        public uint SafetyStructureSignature
        {
            get { return m_FOpcUaProvider.StructureSignature; }
        }

        /// <summary>
        /// Gets the safety data mapping
        /// </summary>
        public string SafetyDataMapping
        {
            get
            {
                // An unmapped slot yields the literal "none", so the signature still receives a
                // string here.
                if (!m_FOpcUaProvider.ObjectMapping.HasSafetyData)
                {
                    return "none";
                }
                return CleanMappingString(m_FOpcUaProvider.ObjectMapping.SafetyData);
            }
        }

        /// <summary>
        /// Gets the base id mapping
        /// </summary>
        public string BaseIdMapping
        {
            get
            {
                if (!m_FOpcUaProvider.ObjectMapping.HasSafetyBaseId)
                {
                    return "none";
                }
                return CleanMappingString(m_FOpcUaProvider.ObjectMapping.SafetyBaseId);
            }
        }

        /// <summary>
        /// Gets the provider id mapping
        /// </summary>
        public string ProviderIdMapping
        {
            get
            {
                if (!m_FOpcUaProvider.ObjectMapping.HasSafetyProviderId)
                {
                    return "none";
                }
                return CleanMappingString(m_FOpcUaProvider.ObjectMapping.SafetyProviderId);
            }
        }

        /// <summary>
        /// Gets the input signal mapping
        /// </summary>
        public string InputSignalsMapping
        {
            get
            {
                if (!m_FOpcUaProvider.ObjectMapping.HasInputSignals)
                {
                    return "none";
                }
                return CleanMappingString(m_FOpcUaProvider.ObjectMapping.InputSignals);
            }
        }

        /// <summary>
        /// Removes every double quote, e.g. "Block".Signal becomes Block.Signal, the same way the
        /// coded accessor does.
        /// </summary>
        private string CleanMappingString(string mapping)
        {
            return mapping.Replace("\"", string.Empty);
        }
        #endregion

        #region IDebugInfoData

        public bool HasDebugInfo
        {
            get { return true; }
        }

        public string DebugInfo
        {
            get { return BuildDebugInfo(); }
        }

        /// <summary>
        /// The labels follow the order in which the signature part feeds these values to the CRC.
        /// The line begins with "FunctionalSignature: " and has no trailing comma.
        /// </summary>
        public string BuildDebugInfo()
        {
            var builder = new StringBuilder();

            builder.Append("FunctionalSignature: ");

            builder.Append("BaseIdConfigured:'" + BaseIdConfigured + "',");
            builder.Append(string.Format("ProviderIdConfigured:'{0}',", ProviderIdConfigured));
            builder.Append(string.Format("SafetyStructureSignature:'{0}',", SafetyStructureSignature));
            builder.Append("SafetyDataMapping:'" + SafetyDataMapping + "',");
            builder.Append("BaseIdMapping:'" + BaseIdMapping + "',");
            builder.Append("ProviderIdMapping:'" + ProviderIdMapping + "',");
            builder.Append("InputSignalsMapping:'" + InputSignalsMapping + "'");

            return builder.ToString();
        }

        #endregion
    }
}
