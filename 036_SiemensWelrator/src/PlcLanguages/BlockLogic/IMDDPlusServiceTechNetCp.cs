namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Network communication processor capabilities.
    /// </summary>
    public interface IMDDPlusServiceTechNetCp : IMDDServiceTechNetCp
    {
        //HV5.0: FtpOMS was added with a new firmware, not all devices allow similtaneous Ftp and coexistant protocols
        bool TO_FtpOMSCommunication { get; }
    }
}
