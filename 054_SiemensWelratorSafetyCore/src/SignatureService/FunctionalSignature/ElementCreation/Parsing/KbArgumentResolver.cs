/*
 * Resolves KB argument ids to their string values from a dictionary given at construction, and
 * tags each error message with a block name.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
   internal class KbArgumentResolver : IKbArgumentResolver
   {
      private readonly IDictionary<string, string> m_IdentificationArguments;
      private readonly string m_BlockName;

      public KbArgumentResolver(IDictionary<string, string> identificationArguments, string blockName)
      {
         m_IdentificationArguments = identificationArguments ?? throw new ArgumentNullException(nameof(identificationArguments));
         m_BlockName = blockName ?? throw new ArgumentNullException(nameof(blockName));
      }

      public string ResolveStringArgument(string argumentId)
      {
         if (argumentId == null)
         {
            throw new ArgumentNullException(nameof(argumentId));
         }
         // The dictionary's own comparer decides how keys match. A missing id throws
         // FailsafeException naming the id and the block, rather than KeyNotFoundException.
         if (!m_IdentificationArguments.TryGetValue(argumentId, out var foundArgument))
         {
            throw new FailsafeException($"Error in KB-definition. Cannot get {argumentId} for: {m_BlockName}");
         }
         return foundArgument;
      }
   }
}
