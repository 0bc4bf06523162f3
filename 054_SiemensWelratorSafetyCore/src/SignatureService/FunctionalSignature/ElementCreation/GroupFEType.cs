/*
 * Grouping kind a container functional element is created with; see
 * IContainerFunctionalElementCreator.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   public enum GroupFEType
   {
      no,
      invariant,
      variant
   }
}
