namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis szl of the PLC languages.
    /// </summary>
    public interface ITisSzl : System.IDisposable
    {
        void Poll();

        string GetFirmware();

        string GetMlfb(out string hardwareVersion, out int type);

        byte[] Read();

        void DeleteClient(TisResultHandler handler);
    }
}
