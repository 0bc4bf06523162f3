/*
 * Block info for an IO cover, adding its direction, its diverse F-module and a partner cover of
 * the same accessor type.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

   public interface IIoCoverBlockInfoAccessor : IBlockInfoAccessor
   {
      DirectionType GetDirectionType();

      IDiverseFModule GetModule();

      IIoCoverBlockInfoAccessor GetPartnerCover();
   }
}
