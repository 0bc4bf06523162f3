namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// Store for an byte array content. This can be a file writer/reader, or any other store.
    /// The data, that needs to be stored/restored, is serialized as YAML.
    /// </summary>
    public interface VelvoTroContentStore
    {
        /// <summary>
        /// The result reports whether the write succeeded.
        /// </summary>
        bool WritePlcContentInfo(byte[] plcContentInfo);

        /// <summary>
        /// Returns the bytes written earlier, serialized as YAML.
        /// </summary>
        byte[] ReadPlcContentInfo();
    }
}
