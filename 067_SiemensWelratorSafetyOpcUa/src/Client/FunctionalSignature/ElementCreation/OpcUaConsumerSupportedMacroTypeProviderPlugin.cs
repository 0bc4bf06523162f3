/*
 * Gives consumer instruction blocks a mapping from macro lookup ids to code operation types that
 * starts out empty.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.ElementCreation
{
    internal class OpcUaConsumerSupportedMacroTypeProviderPlugin : ISystemSignatureSupportedMacroTypeProviderPlugin
    {
        private IDictionary<MacroLookupIds, SystemCodeOperationType> m_Dictionary;
        public IDictionary<MacroLookupIds, SystemCodeOperationType> TryGetSupportedMacrotypeMapping(IInstructionBlock instructionBlock)
        {
            // The dictionary is created on the first call and the same instance is returned for
            // every later call; the block argument is never read.
            return m_Dictionary ?? (m_Dictionary = new Dictionary<MacroLookupIds, SystemCodeOperationType>());
        }
    }
}
