/*
 * Holds the block templates as a List, so callers can change its contents.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System.Collections.Generic;

   public interface IDriverSignatureTemplates
   {
      List<BlockTemplate> BlockTemplates { get; }
   }
}
