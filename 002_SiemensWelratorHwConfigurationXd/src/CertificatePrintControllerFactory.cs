using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PlcCertificateManager;

/// <summary>
/// Factory class for getting <see cref="DeviceCertificatePrintController"/> or <see cref="PartnerCertificatePrintController"/> or <see cref="TrustedClientCertificatePrintController"/>
/// respective to the anchorId.
/// </summary>
[CLSCompliant(false)]
internal class CertificatePrintControllerFactory
{
    private readonly IConfigBase m_configBase;
    internal CertificatePrintControllerFactory(IConfigBase configBase)
    {
        m_configBase = configBase;
    }

    /// <summary>
    /// Method to get respective controller for anchorId.
    /// </summary>
    /// <param name="anchorId">Context Menu AnchorId</param>
    internal ICertificatePrintController GetCertificatePrintController(string anchorId)
    {
        // Stays null for any anchorId that matches no case, including a null anchorId, so callers
        // must handle a null result.
        ICertificatePrintController certificatePrintController = null;
        switch (anchorId)
        {
            case "CurrentCertificateManagerMenu_Print":
                // Every controller gets the same config base that was passed to this factory.
                certificatePrintController = new DeviceCertificatePrintController(m_configBase);
                break;
            case "PartnerCertificateManagerMenu_Print":
                certificatePrintController = new PartnerCertificatePrintController(m_configBase);
                break;
            case "TrustworthyClientCertificateManagerMenu_Print":
                certificatePrintController = new TrustedClientCertificatePrintController(m_configBase);
                break;
        }
        return certificatePrintController;
    }
}
