/*
 * Reports which macro lookup ids map to which system code operation for OPC UA provider
 * signatures. The only mapping is User64 to WpcReadX, built on first request and cached for later
 * calls.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.ElementCreation
{
    class OpcUaProviderSupportedMacroTypeProviderPlugin : ISystemSignatureSupportedMacroTypeProviderPlugin
    {
        /// <summary>
        /// Null until the first call to TryGetSupportedMacrotypeMapping, then holds the cached
        /// mapping.
        /// </summary>
        private IDictionary<MacroLookupIds, SystemCodeOperationType> m_Dictionary;

        public IDictionary<MacroLookupIds, SystemCodeOperationType> TryGetSupportedMacrotypeMapping(
            IInstructionBlock instructionBlock)
        {
            // instructionBlock is not used, so every block gets the same mapping. The
            // null-coalescing assignment builds it only once per plugin instance.
            return m_Dictionary ?? (m_Dictionary = CreateMappingsDictionary());
        }
        private IDictionary<MacroLookupIds, SystemCodeOperationType> CreateMappingsDictionary()
        {
            return  new Dictionary<MacroLookupIds, SystemCodeOperationType>
                {
                    {
                        MacroLookupIds.User64,
                        SystemCodeOperationType.WpcReadX
                    },

                };
        }
    }
}
