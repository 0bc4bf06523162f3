/*
 * Block info for an F-link cover, adding its direction, its F-communication and an identifier
 * name.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using Siemens.Welrator.Safety.Interface.FOM;
   using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

   public interface IFLinkCoverBlockInfoAccessor : IBlockInfoAccessor
   {
      DirectionType GetDirectionType();

      IFCommunication GetCommunication();

      string GetIdentifierName();
   }
}
