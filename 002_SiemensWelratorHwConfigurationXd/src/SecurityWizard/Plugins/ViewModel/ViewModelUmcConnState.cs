namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    /// <summary>
    /// The connection states of the user management server the wizard shows, as the CPU's
    /// "UmcConnectionState" holds them (a check box's value: 0 or 1).
    /// </summary>
    internal enum ViewModelUmcConnState : uint
    {
        /// <summary>A server is configured; its certificate is not trusted (validated by the server id).</summary>
        ConfiguredAndCertificateValidationStateUntrusted = 0,

        /// <summary>A server is configured and its certificate is trusted.</summary>
        ConfiguredAndCertificateValidationStateTrusted = 1
    }
}
