/*
 * Abstract base for standard-to-failsafe software downloads. It binds the base class's two message
 * hooks to their display helpers: the notice for loading from standard to F, and the PLC stop and
 * F-password prompts.
 */
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class StandardToFailsafeSoftwareDownloadBase : StandardToFailsafeDownloadBase
    {
        protected StandardToFailsafeSoftwareDownloadBase(ILoadServiceData loadServiceData, DtoSwDownloadBase dtoSwDownloadBase, IDtoLoadServiceBase dtoLoadServiceBase)
          : base(loadServiceData, dtoSwDownloadBase, dtoLoadServiceBase)
        {
        }

        protected override void DisplayMessageForLoadingFromStdToF() => ShowDisplaysMessageForLoadingFromStdToF();

        protected override void AskForPlcStopAndPassword() => ShowPlcStopAndFPasswordMessages();
    }
}
