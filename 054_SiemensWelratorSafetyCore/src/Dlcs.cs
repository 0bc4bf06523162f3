namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// Dlc name constants.
    /// </summary>
    public static class Dlcs
    {

        /// <summary>
        /// These strings are service lookup names and must match exactly, character for character,
        /// the names the services are registered under.
        /// </summary>
        public const string OnlineGroupSignatureStorageName = "Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage.OnlineGroupSignatureCache";
        public const string OnlineGroupSignatureRepositoryRemover = "Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage.OnlineGroupSignatureRepositoryRemoverDlc";
        public const string FailsafeDebugJobService = "Siemens.Welrator.Safety.Core.DebugJobService.FailsafeDebugJobService";
    }
}
