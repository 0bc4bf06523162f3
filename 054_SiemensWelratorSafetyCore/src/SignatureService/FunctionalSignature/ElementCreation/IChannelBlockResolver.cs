/*
 * Maps a diverse F-channel to the name and the type of its channel block, both as strings.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

   internal interface IChannelBlockResolver
   {
      string GetChannelBlockName(IDiverseFChannel channel);

      string GetChannelBlockType(IDiverseFChannel channel);
   }
}
