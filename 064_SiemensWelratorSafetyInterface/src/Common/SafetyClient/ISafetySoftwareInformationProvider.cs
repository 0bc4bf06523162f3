namespace Siemens.Welrator.Safety.Interface.Common.SafetyClient
{
    /// <summary>
    /// Provides information about the safety software in NCs.
    /// </summary>
    public interface ISafetySoftwareInformationProvider
    {
        /// <summary>
        /// If no information can be obtained, the database version is 0xFFFF! (<see cref="SafetySoftwareInformationData.Unknonwn"/>). If the Sinumerik controller in the same domain as the controller target is not online, this function may return outdated information or no information at all if the safety software is not yet initially downloaded on that controller.
        /// </summary>
        /// <param name="controllerTargetIdentifierData">Controller target</param>
        SafetySoftwareInformationData GetSafetySoftwareSignatureInformation(TargetObjectIdentifierData controllerTargetIdentifierData);
    }
}
